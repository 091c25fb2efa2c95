// Stand-in for the pNote push-notification plug-in: keeps the approval, the device registration and the tags; nothing is sent.
using System.Collections.Generic;

public class pNote
{
	public enum STATUS
	{
		SUCCESS,
		FAILED,
	}

	public delegate void SendEndCallBack(STATUS status);
	public delegate void SendErrorCallBack(STATUS status, string error_message);

	static pNote instance;
	public static pNote GetInstance()
	{
		if (instance == null) instance = new pNote();
		return instance;
	}

	public string publicId { get; private set; }
	public string uuid { get; private set; }
	public bool isRegistered { get; private set; }
	public readonly Dictionary<int, int> tags = new Dictionary<int, int>();

	public void pushAprove(string _publicId, string _uuid, SendEndCallBack end, SendErrorCallBack error)
	{
		publicId = _publicId;
		uuid = _uuid;
		isRegistered = true;
		if (end != null) end(STATUS.SUCCESS);
	}

	public void registDeviceToken(SendEndCallBack end, SendErrorCallBack error)
	{
		isRegistered = true;
		if (end != null) end(STATUS.SUCCESS);
	}

	public void unRegistDeviceToken(SendEndCallBack end, SendErrorCallBack error)
	{
		isRegistered = false;
		if (end != null) end(STATUS.SUCCESS);
	}

	public void RegistTag(int index, int value, SendEndCallBack end, SendErrorCallBack error)
	{
		tags[index] = value;
		if (end != null) end(STATUS.SUCCESS);
	}
}
