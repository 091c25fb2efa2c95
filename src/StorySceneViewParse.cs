using UnityEngine;

/// <summary>
/// Script position fields. A position is one name ("L", "C", "R", any letter case) or two numbers
/// "x y" in two fields; z is 0. Numbers come in pairs so that a lone number after a position
/// (the scale of "chara" and "effect") is not taken for one. Each parser moves _count past what it
/// read and leaves it where it was when it fails.
/// </summary>
public partial class StorySceneView
{
	// キャラ位置：画面幅1156の1/4ずつ左右
	private const float POS_SIDE_X = 289.0f;
	private const float BG_VIEW_W = 1156.0f;

	private static bool ParseFloat(string[] _s, int _idx, out float _val){
		_val = 0.0f;
		return _idx < _s.Length && float.TryParse(_s[_idx], out _val);
	}

	private static bool ParseName(string[] _s, int _idx, out int _side){
		_side = 0;
		if( _idx >= _s.Length ){ return false; }
		if( string.Compare(_s[_idx], "L", true) == 0 ){ _side = -1; return true; }
		if( string.Compare(_s[_idx], "C", true) == 0 ){ _side = 0; return true; }
		if( string.Compare(_s[_idx], "R", true) == 0 ){ _side = 1; return true; }
		return false;
	}

	/// <summary>
	/// A position if there is one: L is (-289,0), C (0,0), R (289,0), or "x y".
	/// </summary>
	private bool TryParsePos(string[] _s, ref int _count, out Vector3 _pos){
		int side;
		if( ParseName(_s, _count, out side) == true ){
			_pos = new Vector3(POS_SIDE_X * side, 0.0f, 0.0f);
			_count++;
			return true;
		}
		Vector2 xy;
		if( ParseXY(_s, ref _count, out xy) == true ){
			_pos = new Vector3(xy.x, xy.y, 0.0f);
			return true;
		}
		_pos = Vector3.zero;
		return false;
	}

	/// <summary>
	/// A position that must be there; on failure the result is the origin.
	/// </summary>
	private bool ParsePos(string[] _s, ref int _count, out Vector3 _pos){
		return TryParsePos(_s, ref _count, out _pos);
	}

	/// <summary>
	/// A background position, as for the "bg" command: L shows the left edge of the shown image,
	/// R its right edge, C its middle, "x y" as given; x stays within the pan limit and z is the
	/// image's own.
	/// </summary>
	private bool ParsePosBG(string[] _s, ref int _count, out Vector3 _pos){
		GameObject front = GetBgFrontObject();
		UITexture tex = front.GetSafeComponent<UITexture>();
		float limit = Mathf.Max(((float)tex.width - BG_VIEW_W) * 0.5f, 0.0f);
		float z = front.transform.localPosition.z;

		int side;
		Vector2 xy;
		if( ParseName(_s, _count, out side) == true ){
			// The image moves the other way from the edge shown: L puts it at +limit.
			xy = new Vector2(-limit * side, 0.0f);
			_count++;
		}
		else if( ParseXY(_s, ref _count, out xy) == false ){
			_pos = Vector3.zero;
			return false;
		}
		_pos = new Vector3(Mathf.Clamp(xy.x, -limit, limit), xy.y, z);
		return true;
	}

	private bool ParseXY(string[] _s, ref int _count, out Vector2 _pos){
		float x, y;
		if( ParseFloat(_s, _count, out x) && ParseFloat(_s, _count + 1, out y) ){
			_pos = new Vector2(x, y);
			_count += 2;
			return true;
		}
		_pos = Vector2.zero;
		return false;
	}

	private bool ParseXYZ(string[] _s, ref int _count, out Vector3 _pos){
		float x, y, z;
		if( ParseFloat(_s, _count, out x) && ParseFloat(_s, _count + 1, out y) && ParseFloat(_s, _count + 2, out z) ){
			_pos = new Vector3(x, y, z);
			_count += 3;
			return true;
		}
		_pos = Vector3.zero;
		return false;
	}
}
