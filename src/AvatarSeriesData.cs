/// <summary>
/// One decoration series (theatre_avatar/get_series_list): placing num of its pieces adds bonus.
/// </summary>
public class AvatarSeriesData
{
	public int num;
	public float bonus;
}
