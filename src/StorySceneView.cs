/*
 * Plays a scripted story scene in Unity from a CSV or TSV script. The script is split into
 * numbered scenes of rows, and each row is a command (text, Live2D character, background, voice,
 * SE, BGM, effect, tween, fade, wait) that SetScene applies in order. Loading runs in stages.
 * SetScript parses the script, clears what the previous script left, and starts loads for
 * backgrounds, effect bundles, character textures and Live2D models. Once IsPreLoadFinshed reports
 * true, PreStartScene moves the loaded assets into the caches and draws the first background;
 * StartScene then plays scene 0 and SetNextScene advances. Update drives text lip sync, the timed
 * auto-advance and the fades deferred until the text finishes, while dictionaries keyed by
 * canonical character name tie script rows to the model, gaze and effect objects created for them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class StorySceneView : MonoBehaviour
{
	public GameObject			L2DPanel;			//2Dパネル
	public GameObject			L2DCanvasPrefab;	//2Dキャンバスのプレハブ
	public GameObject			L2DGazeTargetPrefab;//2D視線先のプレハブ
	/// <summary>
	/// Live2D canvases keyed by canonical character key. An entry is created on the first charaL2D
	/// or chara use and reused afterwards, so position and scale persist from scene to scene.
	/// </summary>
	private Dictionary<string, LAppModelTheatreBase>	L2DCanvasList = new Dictionary<string, LAppModelTheatreBase>();//2Dモデル

	/// <summary>
	/// Gaze targets keyed "gaze_" plus the same character key, created next to each canvas and
	/// disabled until a paramL2D gaze row turns them on; script targets reach them by that prefixed
	/// key.
	/// </summary>
	private Dictionary<string, L2DGazeTarget>	L2DGazeList = new Dictionary<string, L2DGazeTarget>();//2D視線先
	
	/// <summary>
	/// Plays voice rows whose target has no Live2D canvas.
	/// </summary>
	private CriAtomSource		otherVoice;			//会話ボイス
	/// <summary>
	/// Two looping sources used alternately, so a new track can fade in on one while the previous
	/// track fades out on the other.
	/// </summary>
	private CriAtomSource[]		storyBGM;			//BGM

	/// <summary>
	/// Volume tweens paired index for index with storyBGM.
	/// </summary>
	private TweenAdxVolume[]	storyBGMTween;
	/// <summary>
	/// Index, 0 or 1, of the BGM source treated as current; SetBgmPlay toggles it.
	/// </summary>
	private int					bgm_current_source = 0;

	private CriAtomSource		storySE;			//SE
	

	public GameObject			BgBase;				//背景ベース
	public GameObject			BgFront;			//背景画像
	public GameObject			BgRear;				//背景画像
	/// <summary>
	/// True when BgFront is the next layer to draw into, which means BgRear holds the latest
	/// background, or nothing at the start.
	/// </summary>
	private bool				BgFlip = true;
	/// <summary>
	/// Preloaded background textures by script name, filled by SetPreLoadData. This cache is not
	/// cleared between scripts, so a name that was loaded once is reused.
	/// </summary>
	private Dictionary<string, UITexture>	BgTexture = new Dictionary<string, UITexture>();

	public GameObject			FadeMask;			//フェードマスク
	
	public GameObject			EffectFront;		//エフェクトフロント
	public GameObject			EffectRear;			//エフェクトリア
	public GameObject			EffectBg;			//エフェクト背景
	/// <summary>
	/// Effect prefabs taken from loaded bundles, keyed by effect name; they are also kept across
	/// scripts.
	/// </summary>
	private Dictionary<string, GameObject>	EffectPrefab = new Dictionary<string, GameObject>();

	public GameObject			MemoirFrame;		//思い出フレーム

	public GameObject			FrontMask;			//最前面マスク
	public UITexture			FrontMaskTex;

	public enum SCRIPTDATATYPE{
		_CSV,
		_TSV
	}
	public SCRIPTDATATYPE	ScriptDataType = SCRIPTDATATYPE._TSV;
	public string			ScriptData;
	public string			PlayerNameCalled = string.Empty;
	/// <summary>
	/// Index into SceneData of the scene being shown; reaching scene_max means the script is over.
	/// </summary>
	private int				scene_num;
	private int				scene_max;
	/// <summary>
	/// Gates Update. StartScene sets it; Awake and Init clear it.
	/// </summary>
	private bool			start_scene;
	/// <summary>
	/// Hidden holder objects for the UITextures that the loaders fill; they are destroyed when the
	/// next script is set or on Dispose.
	/// </summary>
	private List<GameObject>			tmpTexList = new List<GameObject>();
	/// <summary>
	/// Loads still in flight. SetPreLoadData drains them once IsPreLoadFinshed is true.
	/// </summary>
	private Dictionary<string, TextureAssetCallBack>	BgTexCbList = new Dictionary<string, TextureAssetCallBack>();
	private Dictionary<string, TextureAdxCallBack>	BgTexAdxCbList = new Dictionary<string, TextureAdxCallBack>();
	private Dictionary<string, AssetBundleAdxCallBack>	EffAssetAdxCbList = new Dictionary<string, AssetBundleAdxCallBack>();
	private List<TextureAssetCallBack>	CharaTexCbList = new List<TextureAssetCallBack>();

	public GameObject			TextAreaBase;		//テキストコンテナ
	public  LabelTextAnim		TextAreaAnim;		//テキストアニメーション
	public GameObject			TextRet;			//リターンアイコン
	public UILabel				TextName;			//テキストしゃべる人の名前
	public enum TEXTTYPE{
		_OTHER,
		_MINE,
		_MONO
	}
	/// <summary>
	/// Current layout of the text box. OpenTextArea rebuilds the frame only when this changes or
	/// when the box is hidden.
	/// </summary>
	private TEXTTYPE		text_type = TEXTTYPE._OTHER;
	private GameObject		TextAreaFrame;		//吹き出し枠
	private GameObject		TextAreaFrameMono;	//モノローグ用枠
	private GameObject		TextAreaName;		//しゃべる名前見た目
	private UISprite		TextAreaNameSprite;	//しゃべる名前見た目
	private GameObject		TextAreaNameMine;	//自分の名前見た目
	private TweenAlpha		TextAreaTweenAlpha;	//ピョンピョンエフェクト
	private TweenScale		TextAreaTweenScale;	//ピョンピョンエフェクト
	/// <summary>
	/// One log entry per scene that has a text row: the speaker name, the final text after
	/// substitutions, and every voice cue started in that scene.
	/// </summary>
	public class TextLogData
	{
		public string			name = string.Empty;
		public string			text = string.Empty;
		public List<string>		voices = new List<string>();
	}
	public List<TextLogData>		TextLogDataList = new List<TextLogData>();//ログ表示用
	/// <summary>
	/// Visibility remembered by DispTextArea(false), so that DispTextArea(true) can restore it.
	/// </summary>
	private bool			text_area_active = false;
	/// <summary>
	/// Set when a fade mask uses the 999 delay; Update shows the mask once the text finishes.
	/// </summary>
	private bool			m_bTextEndFade = false;
	/// <summary>
	/// True while at least one model mouths along with the typing text instead of with audio.
	/// </summary>
	private bool			m_bUseTextLip = false;
	private List<string>	textlip_target = new List<string>();
	private float			textlip_vol;
	private float			textlip_bias = 0.5f;
	private float			textlip_count;
	/// <summary>
	/// Set when a BGM fade uses the 999 delay; Update starts the prepared tween once the text
	/// finishes.
	/// </summary>
	private bool			m_bTextEndFadeBGM = false;

	/// <summary>
	/// The index order must match chara_color and the IDs returned by GetCharaID, which index both
	/// arrays directly.
	/// </summary>
	private static readonly string[] chara_name =  {
		"ore", "kyo", "iori", "sosei", "hinata", "kaito", "jin", "subaru"
	};
	/// <summary>
	/// Entry 0 (white) serves the player and the empty key; entries 1 to 7 follow chara_name.
	/// </summary>
	private static readonly Color[] chara_color =  {
		new Color32(255, 255, 255, 255),
		new Color32(243, 77, 128, 255), new Color32(66, 168, 255, 255), new Color32(50, 204, 214, 255),
		new Color32(239, 200, 19, 255), new Color32(244, 161, 15, 255), new Color32(183, 86, 194, 255),
		new Color32(110, 196, 35, 255)
	};
	/// <summary>
	/// Name plate colour for speakers that GetCharaID does not know (ID -1).
	/// </summary>
	private static readonly Color other_chara_color = new Color32(140, 140, 140, 255);

	// スクリプト処理

	//scene_xx の一行目からsceneIDずらして[sceneID,sceneID,sceneID]こんな感じのを作る
	private List< List< string[] > >		SceneData = new List< List< string[] > >();

	//スクリプトファイルを読み込む
	private void ParseTSV(string _csv)
	{
		// Rebuilds SceneData from rows split on CRLF and tab. A row whose first field parses as an
		// integer closes the current scene and opens a new, empty one. The number itself is
		// dropped, so scenes are indexed by their order and not by that value. Every other row,
		// blank ones included, is stored whole, with its command in field 0.
		SceneData.Clear();
		// Only "\r\n" separates rows, so a script that ends its lines with a bare "\n" stays a
		// single row.
		string[] s_lines = _csv.Split(new string[] {"\r\n"}, StringSplitOptions.None);
		List< string[] > temp = null;
		for(int i = 0;i < s_lines.Length; ++i )
		{
			// Appending a tab makes the split always yield a trailing empty field. Field 0
			// therefore always exists, and the last real field is followed by an empty string,
			// which later checks for optional arguments rely on. Example: "bg\tsky\tC" becomes
			// ["bg","sky","C",""].
			s_lines[i] += "\t";
			string[] s_txt = s_lines[i].Split('\t');
			int ret;
			if( int.TryParse(s_txt[0], out ret) == true ){
				if(temp != null){
					SceneData.Add(temp);
				}
				temp = new List<string[]>();
			}
			else{
				temp.Add(s_txt);
			}
		}
		// Flushes the last scene, since no number row follows it.
		if(temp != null){
			SceneData.Add(temp);
		}
		scene_max = SceneData.Count;
	}

	private void ParseCSV(string _csv)
	{
		// Same steps as ParseTSV with commas as separators, so a comma inside text splits that
		// text into two fields.
		SceneData.Clear();
		string[] s_lines = _csv.Split(new string[] {"\r\n"}, StringSplitOptions.None);
		List< string[] > temp = null;
		for(int i = 0;i < s_lines.Length; ++i )
		{
			s_lines[i] += ",";
			string[] s_txt = s_lines[i].Split(',');
			int ret;
			if( int.TryParse(s_txt[0], out ret) == true ){
				if(temp != null){
					SceneData.Add(temp);
				}
				temp = new List<string[]>();
			}
			else{
				temp.Add(s_txt);
			}
		}
		if(temp != null){
			SceneData.Add(temp);
		}
		scene_max = SceneData.Count;
	}


	//テキストエリアの処理

	public void AwakeTextArea(){
		// Finds child objects by fixed names under TextAreaBase. This must run before any other
		// text area method; Awake calls it first.
		TextAreaFrame = TextAreaBase.transform.FindChild("TextAreaFrame").gameObject;
		TextAreaFrameMono = TextAreaBase.transform.FindChild("TextAreaFrameMono").gameObject;
		TextAreaName = TextAreaFrame.transform.FindChild("Name").gameObject;
		TextAreaNameSprite = TextAreaName.GetSafeComponent<UISprite>();
		TextAreaNameMine = TextAreaFrame.transform.FindChild("NameMine").gameObject;
		TextAreaTweenAlpha = TextAreaBase.GetSafeComponent<TweenAlpha>();
		TextAreaTweenScale = TextAreaBase.GetSafeComponent<TweenScale>();
	}
	/// <summary>
	/// Resets the text box to hidden, clears the log, and shows the tap mark instead of the auto
	/// icon.
	/// </summary>
	public void InitTextArea(){
		TextAreaAnim.Clear();
		TextAreaBase.SetActive(false);
		TextRet.SetActive(false);
		SetTextAutoEnable(false);

		TextAreaFrame.SetActive(false);
		TextAreaFrameMono.SetActive(false);
		TextAreaName.SetActive(false);
		TextAreaNameMine.SetActive(false);
		
		TextLogDataList.Clear();
		text_type = TEXTTYPE._OTHER;
	}
	public void OpenTextArea(TEXTTYPE _type, string _tgt = ""){
		// Rebuilds the box only when it is hidden or its type changes, so consecutive lines of the
		// same kind do not replay the pop-in tween.
		if(TextAreaBase.activeSelf == false || text_type != _type){	
			text_type = _type;
			TextAreaBase.SetActive(true);
			TextRet.SetActive(false);

			// Speech from others shows the Name plate and the player's own lines show the NameMine
			// plate; both pop in with the scale tween. Monologue uses the separate frame and fades
			// in with the alpha tween.
			if(_type == TEXTTYPE._OTHER){
				TextAreaFrame.SetActive(true);
				TextAreaFrameMono.SetActive(false);
				TextAreaName.SetActive(true);
				TextAreaNameMine.SetActive(false);
				TextAreaTweenScale.ResetToBeginning();
				TextAreaTweenScale.PlayForward();
			}
			else if(_type == TEXTTYPE._MINE){
				TextAreaFrame.SetActive(true);
				TextAreaFrameMono.SetActive(false);
				TextAreaName.SetActive(false);
				TextAreaNameMine.SetActive(true);
				TextAreaTweenScale.ResetToBeginning();
				TextAreaTweenScale.PlayForward();
			}
			else{
				TextAreaFrame.SetActive(false);
				TextAreaFrameMono.SetActive(true);
				TextAreaTweenAlpha.ResetToBeginning();
				TextAreaTweenAlpha.PlayForward();
			}
		}
		// The plate colour is reapplied on every call, even without a rebuild, because the speaker
		// can change between two _OTHER lines. Example: an unknown key gives -1 and the grey
		// other_chara_color.
		if(_type == TEXTTYPE._OTHER){
			int id = GetCharaID(_tgt);
			if(id < 0){
				TextAreaNameSprite.color = other_chara_color;
			}
			else{
				TextAreaNameSprite.color = GetCharaColor(id);
			}
		}
	}
	public void CloseTextArea(){
		TextAreaBase.SetActive(false);
		TextRet.SetActive(false);
	}
	/// <summary>
	/// Hides the return icon, so it comes back only when Update sees the new text finished.
	/// </summary>
	public void SetTextArea(string _name, string _txt, float _spd = 0.05f){
		TextName.text = _name;
		TextAreaAnim.SetText(_txt);
		TextAreaAnim.speed = _spd;
		TextRet.SetActive(false);
	}
	public void SkipText(){
		TextAreaAnim.Skip();
	}
	/// <summary>
	/// Hiding records whether the box was visible. Showing restores that record, and does nothing
	/// if the box is already active; a show with no earlier hide uses the initial false.
	/// </summary>
	public void DispTextArea(bool _flg){
		if(_flg){
			if(TextAreaBase.activeSelf == false){
				TextAreaBase.SetActive(text_area_active);
			}
		}
		else{
			text_area_active = TextAreaBase.activeSelf;
			TextAreaBase.SetActive(false);
		}
	}

	/// <summary>
	/// Swaps the two icons under TextRet: Auto while auto play is on, Mark otherwise.
	/// </summary>
	public void SetTextAutoEnable(bool _flg){
		if(_flg){
			TextRet.transform.FindChild("Auto").gameObject.SetActive(true);
			TextRet.transform.FindChild("Mark").gameObject.SetActive(false);
		}
		else{
			TextRet.transform.FindChild("Auto").gameObject.SetActive(false);
			TextRet.transform.FindChild("Mark").gameObject.SetActive(true);
		}
	}

	//live2dの処理
	private LAppModelTheatreBase SetLive2DParam(string _name, string _pose, string _face, Vector3 _pos, float _scale, Dictionary<string, float> _layout){
		// Gets or creates the Live2D canvas for _name, then sets its transform and, if the model
		// is initialized, its motion, expression and layout. A new name also gets a gaze target
		// object keyed "gaze_" + _name, created disabled. Lip sync is switched off here; only
		// SetVoice switches it on again.
		GameObject o;
		LAppModelTheatreBase live2d;
		if(L2DCanvasList.ContainsKey(_name) == false){
			o = Instantiate(L2DCanvasPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation) as GameObject;
			o.transform.parent = L2DPanel.transform;
			o.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			o.name = "L2DCanvas_" + _name;
			
			live2d = o.GetComponent<LAppModelTheatreBase>();
			live2d.SetModel(_name);
			// For this one model name, a named part is made fully transparent right after loading.
			if(_name == "jin")
			{
				live2d.GetModel().SetPartsOpacityList("PARTS_01_HAT", 0.0f);//手持ち
			}
			
			L2DCanvasList.Add(_name,live2d);

			GameObject oo = Instantiate(L2DGazeTargetPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation) as GameObject;
			oo.transform.parent = L2DPanel.transform;
			oo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			oo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			oo.name = "L2DGazeTarget_" + _name;
			
			L2DGazeTarget target = oo.GetComponent<L2DGazeTarget>();
			target.target = live2d;
			target.enable = false;
			
			L2DGazeList.Add("gaze_" + _name,target);
		}
		else{
			live2d = L2DCanvasList[_name];
			o = live2d.gameObject;
		}
		// Position and scale are applied on every call, for new and existing canvases alike, in
		// L2DPanel local space; the scale is uniform.
		o.transform.localPosition = _pos;
		o.transform.localScale = new Vector3(_scale,_scale,_scale);

 		// Until the model reports initialized, pose, face and layout are not applied, so a row
 		// that runs too early only moves the canvas.
 		if(live2d.GetModel().isInitialized()){
			live2d.GetModel().StartMotionGroup(_pose);
			live2d.GetModel().SetExpression(_face);
			live2d.GetModel().setLipSync(false);
			if( _layout != null ){
				live2d.GetModel().SetModelLayout(_layout);
			}
		}
		return live2d;
	}
	
	/// <summary>
	/// Same creation path as SetLive2DParam, but it loads a card cut with SetCardCut instead of a
	/// model. It applies no motion or expression, and applies the layout without checking
	/// isInitialized.
	/// </summary>
	private LAppModelTheatreBase SetCharaParam(string _name, Vector3 _pos, float _scale, Dictionary<string, float> _layout){
		GameObject o;
		LAppModelTheatreBase live2d;
		if(L2DCanvasList.ContainsKey(_name) == false){
			o = Instantiate(L2DCanvasPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation) as GameObject;
			o.transform.parent = L2DPanel.transform;
			o.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			o.name = "L2DCanvas_" + _name;
			
			live2d = o.GetComponent<LAppModelTheatreBase>();
			live2d.SetCardCut(_name);
			
			L2DCanvasList.Add(_name,live2d);

			GameObject oo = Instantiate(L2DGazeTargetPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation) as GameObject;
			oo.transform.parent = L2DPanel.transform;
			oo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			oo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			oo.name = "L2DGazeTarget_" + _name;
			
			L2DGazeTarget target = oo.GetComponent<L2DGazeTarget>();
			target.target = live2d;
			target.enable = false;
			
			L2DGazeList.Add("gaze_" + _name,target);
		}
		else{
			live2d = L2DCanvasList[_name];
			o = live2d.gameObject;
		}
		o.transform.localPosition = _pos;
		o.transform.localScale = new Vector3(_scale,_scale,_scale);

		live2d.GetModel().setLipSync(false);
		if( _layout != null ){
			live2d.GetModel().SetModelLayout(_layout);
		}
		return live2d;
	}
	
	/// <summary>
	/// Returns null for a name that has no canvas yet.
	/// </summary>
	private LAppModelTheatreBase GetLive2DCanvas(string _name){
		if( L2DCanvasList.ContainsKey(_name) == true ){
			return L2DCanvasList[_name];
		}
		return null;
	}
	
	//背景の処理
	
	private GameObject	GetBgFrontObject(){
		// Returns the layer that SetBgTexture drew most recently, because that method flips BgFlip
		// after choosing. Example: at the start BgFlip is true, so SetBgTexture draws into BgFront
		// and sets the flag to false, after which this returns BgFront.
		if(BgFlip == true){
			return BgRear;
		}
		else{
			return BgFront;
		}
	}
	
	private void SetBgTexture(string _name, Vector2 _pos, bool _fade){
		// Draws the preloaded texture _name into the layer that was not drawn last, so successive
		// backgrounds alternate between BgFront and BgRear. A missing name logs an error and
		// changes nothing.
		if( BgTexture.ContainsKey(_name) == false ){
			Debug.LogError("SetBgTexture:cant find preload texture:" + _name);
			return;
		}
		GameObject front;
		GameObject rear;
		if( BgFlip == true ){
			front = BgFront;
			rear = BgRear;
			BgFlip = false;
		}
		else{
			front = BgRear;
			rear = BgFront;
			BgFlip = true;
		}
		// Moves the background effect layer under the new front layer, so background effects
		// follow the current background.
		EffectBg.transform.parent = front.transform;
		EffectBg.transform.localScale = Vector3.one;
		EffectBg.transform.localPosition = Vector3.zero;

		front.SetActive(true);

		UITexture tex = front.GetSafeComponent<UITexture>();
		tex.mainTexture = BgTexture[_name].mainTexture;
		tex.shader = BgTexture[_name].shader;
		// Card images, and textures smaller than 1156 x 660, are stretched to exactly that size;
		// larger textures keep their pixel size.
		if(_name.IndexOf("card_") >= 0){
			tex.width = 1156;
			tex.height = 660;
		}
		else if(tex.mainTexture.width < 1156 || tex.mainTexture.height < 660){
			tex.width = 1156;
			tex.height = 660;
		}
		else{
			tex.MakePixelPerfect();
		}

		// Clamps x to ±(width − 1156) / 2, so the shifted texture still covers a 1156-wide area.
		// Example: a width of 2048 gives a limit of 446, so "L" (4096) becomes 446 and "R" becomes
		// −446; a 1156-wide texture forces x to 0.
		if( _pos.x > ( (float)tex.width - 1156.0f)*0.5f ){
			_pos.x = ( (float)tex.width - 1156.0f)*0.5f;
		}
		if( _pos.x < ( (float)tex.width - 1156.0f)*-0.5f ){
			_pos.x = ( (float)tex.width - 1156.0f)*-0.5f;
		}

		front.transform.localScale = Vector3.one;
		front.transform.localPosition = new Vector3(_pos.x, _pos.y, front.transform.localPosition.z);

		// With _fade, the layer's own tween fades it in over the older layer, which stays visible
		// underneath.
		if(_fade == true){
			UITweener twn = front.GetSafeComponent<UITweener>();
			twn.ResetToBeginning();
			twn.Play(true);
		}
		
		// The newest layer gets depth 5 and the older one 4, so the background drawn last always
		// renders on top.
		UIWidget w_front = front.GetSafeComponent<UIWidget>();
		w_front.depth = 5;
		UIWidget w_rear = rear.GetSafeComponent<UIWidget>();
		w_rear.depth = 4;

	}
	
	//エフェクト処理

	private void SetEffect(string _name, GameObject _target, Vector3 _pos, float scale){
		// Instantiates a preloaded effect under _target and names it after the effect, so
		// DelEffect, StopEffect and GetTargetObject can find it by name. The scale multiplies the
		// prefab's own scale. Duplicates are allowed and all share the same name.
		if( EffectPrefab.ContainsKey(_name) == false ){
			Debug.LogError("SetEffect:cant find preload asseet:" + _name);
			return;
		}
		GameObject eff = Instantiate( EffectPrefab[_name] ) as GameObject;
		eff.name = _name;
		eff.transform.parent = _target.transform;
		Vector3 s = EffectPrefab[_name].transform.localScale;
		eff.transform.localScale = new Vector3(s.x*scale,s.y*scale,s.z*scale);
		eff.transform.localPosition = _pos;
		// Effects without "_loop" in their name get ParticleAutodestruct; isEffectActive likewise
		// skips names that contain "_loop".
		if(_name.IndexOf("_loop") < 0){
			eff.AddComponent<ParticleAutodestruct>();
		}
		eff.SetActive(true);
	}
	
	private void DelEffect(string _name, GameObject _target){
		// Destroys every child with exactly that name. Unity defers Destroy to the end of the
		// frame, so removing children inside this loop does not disturb the enumeration.
		foreach(Transform child in _target.transform) {
			if( child.name == _name ){
				Destroy(child.gameObject);
			}
		}
	}

	private void StopEffect(string _name, GameObject _target){
		// Stops emission on every particle system under the matching children, without destroying
		// them.
		foreach(Transform child in _target.transform) {
			if( child.name == _name ){
				ParticleSystem[] ps = child.gameObject.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem p in ps){
					p.Stop();
				}
			}
		}
	}


	private void SetVoice(string _target, string _sheet, string _name, float _lipbias = 0.5f, float _vol = 1.0f){
		// Plays a voice cue. If the target has a Live2D model, the cue plays on it with audio lip
		// sync scaled by _lipbias, and a negative bias turns lip sync off. Otherwise the cue plays
		// on otherVoice with no lip sync. The sheet name "CommonSE", in any case, is passed as an
		// empty cue sheet, and text lip sync is switched off for the model.
		if( L2DCanvasList.ContainsKey(_target) == true ){
			if( string.Compare(_sheet, "CommonSE", true) != 0 ){
				L2DCanvasList[_target].GetModel().SetVoice(_sheet, _name, _vol);
			}
			else{
				L2DCanvasList[_target].GetModel().SetVoice(string.Empty, _name, _vol);
			}
			if( _lipbias >= 0.0f ){
				L2DCanvasList[_target].GetModel().lipsyncBias = _lipbias;
				L2DCanvasList[_target].GetModel().setLipSync(true);
				L2DCanvasList[_target].GetModel().setLipSyncValue(0.0f);
			}
			else{
				L2DCanvasList[_target].GetModel().setLipSync(false);
			}
			L2DCanvasList[_target].GetModel().setTextLipSync(false);
			L2DCanvasList[_target].GetModel().PlayVoice();
		}
		else{
			if( string.Compare(_sheet, "CommonSE", true) != 0 ){
				otherVoice.cueSheet = _sheet;
			}
			else{
				otherVoice.cueSheet = string.Empty;
			}
			otherVoice.cueName = _name;
			otherVoice.volume = _vol;
			otherVoice.Play();
		}
	}

	private void SetVoiceText(string _target, float _lipbias = 0.5f){
		// Makes a model mouth along with the typing text instead of with audio. Several targets
		// can be added within one scene, and all share the one level computed by UpdateTextLip.
		// Each call resets the shared phase and draws a new random peak between 0.3 and 1; unknown
		// targets are ignored.
		if( L2DCanvasList.ContainsKey(_target) == true ){
			m_bUseTextLip = true;
			textlip_target.Add(_target);
			textlip_count = 0.0f;
			textlip_vol = 0.0f;
			textlip_bias = UnityEngine.Random.Range(0.3f,1.0f);
			L2DCanvasList[_target].GetModel().lipsyncBias = _lipbias;
			L2DCanvasList[_target].GetModel().setTextLipSync(true);
		}
	}
	private void ResetVoiceText(){
		// Runs at the start of every SetScene, so text lip sync lasts only for the scene that
		// requested it.
		if(m_bUseTextLip == true){
			foreach(string s in textlip_target){
				if( L2DCanvasList.ContainsKey(s) == true ){
					L2DCanvasList[s].GetModel().setTextLipSync(false);
				}
			}
		}
		textlip_target.Clear();
		m_bUseTextLip = false;
	}
	private void UpdateTextLip(){
		// Builds the synthetic lip level. While the text is still typing, the phase advances by
		// 0.2 / speed per second, and the level is |sin(phase·π)| · peak, which gives one
		// open-and-close per unit of phase with a new random peak at each wrap. Example: the
		// default speed 0.05 gives 4 cycles a second, and at phase 0.5 with peak 0.8 the level is
		// 0.8. When typing ends, the level drops to 0.
		if(m_bUseTextLip == true){
			if(isTextActive() == true){
				textlip_count += 1.0f / TextAreaAnim.speed * 0.2f * Time.deltaTime;
				if(textlip_count > 1.0f){
					textlip_count = textlip_count % 1.0f;
					textlip_bias = UnityEngine.Random.Range(0.3f,1.0f);
				}
				textlip_vol = Mathf.Abs( Mathf.Sin(textlip_count*Mathf.PI) * textlip_bias );
			}
			else{
				textlip_count = 0.0f;
				textlip_vol = 0.0f;
			}
			foreach(string s in textlip_target){
				if( L2DCanvasList.ContainsKey(s) == true ){
					L2DCanvasList[s].GetModel().setLipSyncValue(textlip_vol);
				}
			}
		}
	}


	//SE
	private void SetSePlay(string _sheet, string _name){
		// Sound effects are skipped entirely while Time.timeScale is above 10.
		if(Time.timeScale > 10.0f){
			return;
		}
		// "CommonSE", in any case, maps to an empty cue sheet, the same rule that voices and BGM
		// follow.
		if( string.Compare(_sheet, "CommonSE", true) != 0 ){
			storySE.cueSheet = _sheet;
		}
		else{
			storySE.cueSheet = string.Empty;
		}
		storySE.cueName = _name;
		storySE.Play();
	}

	//BGM

	private void SetBgmPlay(string _sheet, string _name, float _fadetime, float _vol){
		// Crossfades to a new track and cancels any pending text-end fade. The current source
		// fades to 0 and stops when the fade finishes, or stops at once if _fadetime is 0 or less.
		// The index then flips to the other source, which is stopped if busy and started at volume
		// 0 rising to _vol over _fadetime, or set directly to _vol.
		m_bTextEndFadeBGM = false;

		TweenAdxVolume twn = storyBGMTween[bgm_current_source];
		CriAtomSource src = storyBGM[bgm_current_source];
		
		if( src.status == CriAtomSource.Status.Playing || src.status == CriAtomSource.Status.Prep ){
			if(_fadetime > 0.0f){
				twn.SetStartToCurrentValue();
				twn.to = 0.0f;
				twn.delay = 0.0f;
				twn.duration = _fadetime;
				twn.onFinished.Clear();
				// The true argument registers the stop callback as one-shot, so the tween can be
				// reused later without stopping another track.
				EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.StopAudioSource), true);
				twn.PlayForward();
			}
			else{
				twn.enabled = false;
				twn.onFinished.Clear();
				src.Stop();
			}
		}
		else{
			twn.enabled = false;
			twn.onFinished.Clear();
		}

		// Example: with source 0 playing, the old track fades on 0 while the new one starts on 1;
		// the next play fades source 1 and starts on 0.
		bgm_current_source = (bgm_current_source + 1) % 2;

		twn = storyBGMTween[bgm_current_source];
		src = storyBGM[bgm_current_source];

		// Stops a track that is still fading out on this source from an earlier crossfade, since
		// the source is about to be reused.
		if( src.status == CriAtomSource.Status.Playing || src.status == CriAtomSource.Status.Prep ){
			src.Stop();
		}

		if(_fadetime > 0.0f){
			twn.from = 0.0f;
			twn.to = _vol;
			twn.delay = 0.0f;
			twn.duration = _fadetime;
			twn.onFinished.Clear();
			twn.PlayForward();
		}
		else{
			twn.enabled = false;
			twn.onFinished.Clear();
			src.volume = _vol;
		}

		if( string.Compare(_sheet, "CommonSE", true) != 0 ){
			src.cueSheet = _sheet;
		}
		else{
			src.cueSheet = string.Empty;
		}
		src.cueName = _name;
		src.Play();
	}
	private void SetBgmFade(float _delay, float _fadetime, float _vol){
		// Changes the volume of the current track only, and does nothing unless that track is
		// playing or preparing. A target of 0 or less also stops the track when the fade ends. A
		// delay of 999 or more prepares the tween but leaves it disabled and sets
		// m_bTextEndFadeBGM, so Update starts it when the current text finishes. With no fade and
		// no delay, the change is immediate: the volume is set, or the track stops when the target
		// is 0.
		m_bTextEndFadeBGM = false;

		TweenAdxVolume twn = storyBGMTween[bgm_current_source];
		CriAtomSource src = storyBGM[bgm_current_source];
		
		if( src.status == CriAtomSource.Status.Playing || src.status == CriAtomSource.Status.Prep ){
			if(_fadetime > 0.0f || _delay > 0.0f){
				twn.SetStartToCurrentValue();
				twn.to = _vol;
				twn.duration = _fadetime;
				twn.onFinished.Clear();
				if(_vol <= 0.0f){
					EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.StopAudioSource), true);
				}
				if(_delay >= 999.0f){
					twn.delay = 0.0f;
					twn.enabled = false;
					m_bTextEndFadeBGM = true;
				}
				else{
					twn.delay = _delay;
					twn.PlayForward();
				}
			}
			else{
				twn.enabled = false;
				twn.onFinished.Clear();
				if(_vol > 0.0f){
					src.volume = _vol;
				}
				else{
					src.Stop();
				}
			}
		}
	}
	
	private void SetBgmStop(){
		
		// Stops both sources and disables both tweens, and clears the deferred-fade flag so Update
		// cannot restart a fade.
		storyBGMTween[0].enabled = false;
		storyBGM[0].Stop();
		
		storyBGMTween[1].enabled = false;
		storyBGM[1].Stop();
		
		m_bTextEndFadeBGM = false;

	}
	
	private void SetBgmPause(bool _flag){
		// Pauses or resumes only the current source; a source still fading out on the other index
		// keeps playing.
		storyBGM[bgm_current_source].Pause(_flag);
	}

	//シーンを再生する
	public void PreStartScene(){
		// Must run after IsPreLoadFinshed returns true. SetPreLoadData drops loads that are not
		// ready, and PresetFirstScene draws scene 0's background from the cache that
		// SetPreLoadData fills.
		SetPreLoadData();
		PresetFirstScene();
	}

	public void StartScene(){
		// Clears the text box and log before scene 0 runs; start_scene then lets Update drive the
		// scene.
		InitTextArea();
		SetScene(scene_num);
		start_scene = true;
	}

	public void EndScene(){

		// Stops the SE, both BGM sources and every model voice.
		storySE.Stop();
		SetBgmStop();

		foreach(LAppModelTheatreBase l in L2DCanvasList.Values){
			l.GetModel().StopVoice();
		}
	}

	public void Dispose(){
		// Destroys the temporary textures, models, gaze targets and effect instances, and forgets
		// pending loads; the texture and prefab caches are kept.
		foreach(GameObject o in tmpTexList){
			Destroy(o);
		}
		tmpTexList.Clear();
		BgTexCbList.Clear();
		BgTexAdxCbList.Clear();
		CharaTexCbList.Clear();

		foreach(LAppModelTheatreBase l in L2DCanvasList.Values){
			Destroy(l.gameObject);
		}
		L2DCanvasList.Clear();
		foreach(L2DGazeTarget l in L2DGazeList.Values){
			Destroy(l.gameObject);
		}
		L2DGazeList.Clear();
		
		foreach(Transform child in EffectFront.transform) {
			Destroy(child.gameObject);
		}
		foreach(Transform child in EffectRear.transform) {
			Destroy(child.gameObject);
		}
		foreach(Transform child in EffectBg.transform) {
			Destroy(child.gameObject);
		}
	}

	public bool isTapSkipEnable(){
		// False after a wait row with notap, until the next scene starts or the script ends.
		return m_bTapSkipEnable;
	}

	public void SetScene(int _num){
		// Applies every row of scene _num in order, dispatching on field 0 compared without regard
		// to case. Tap skip is re-enabled and text lip sync reset first, so each scene starts from
		// those defaults; models, background and BGM carry over from earlier scenes. Bad arguments
		// mostly log a "Script Error" with the scene index and continue with defaults.
		List< string[] > d = SceneData[_num];
		m_bTapSkipEnable = true;
		
		ResetVoiceText();

		bool bTextCheck = false;

		TextLogData d_log = new TextLogData();

		foreach( string[] l in d ){
			if(string.Compare(l[0], "text", true) == 0){
#region
				// Two alternate script keys are rewritten to the canonical keys used for canvases,
				// gaze targets and GetCharaID; the same rewrite is repeated wherever a row names a
				// character.
				string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
				TEXTTYPE type;
				// The speaker key chooses the layout: "ore" means the player's own line, an empty
				// key means a monologue, and any other key means another speaker.
				if(name == "ore"){
					type = TEXTTYPE._MINE;
				}
				else if(name == string.Empty){
					type = TEXTTYPE._MONO;
				}
				else{
					type = TEXTTYPE._OTHER;
				}
				
				float n_spd;
				string n_name;
				string n_text;
				
				// Row format is text, key, optional speed, name, text. If field 2 is a number it
				// becomes the typing speed and the name and text shift right by one; otherwise the
				// speed defaults to 0.05. Example: text, key, 0.1, Name, Hi uses speed 0.1.
				if( float.TryParse(l[2], out n_spd) == true ){
					n_name = l[3];
					n_text = l[4];
				}
				else{
					n_spd = 0.05f;
					n_name = l[2];
					n_text = l[3];
				}

				string name_replace = PlayerNameCalled;

				// A literal backslash-n, and [CR] or [BR] tags in upper or lower case, become line
				// breaks.
				n_text = n_text.Replace("\\n","\n").Replace("[CR]","\n").Replace("[cr]","\n").Replace("[BR]","\n").Replace("[br]","\n");

				// [PLAYER] or [player] in the name or the text becomes PlayerNameCalled.
				n_name = n_name.Replace("[PLAYER]", name_replace).Replace("[player]", name_replace);
				n_text = n_text.Replace("[PLAYER]", name_replace).Replace("[player]", name_replace);

				// The head markup sets the text colour: white for monologue, black inside the
				// speech frames.
				if(type == TEXTTYPE._MONO)
				{
					TextAreaAnim.head = "[ffffff]";
				}
				else
				{
					TextAreaAnim.head = "[000000]";
				}

				SetTextArea(n_name, n_text, n_spd);

				// If a scene has several text rows, only the last one's name and text reach the
				// log.
				d_log.name = n_name;
				d_log.text = n_text;

				// Layout and plate colour follow the raw speaker key, not the displayed name.
				OpenTextArea(type, name);
				bTextCheck = true;
#endregion
			}
			else if( string.Compare(l[0], "charaL2D", true) == 0 ){
#region
				string name = l[1].Replace("takuto","kaito").Replace("amane","jin");

				// Row format is charaL2D, key, optional fadein or fadeout, optional S, M or XL,
				// pose, face, position, scale. The optional words are consumed only when they
				// match, and i advances past them.
				int i = 2;
				bool b_fadein = false;
				bool b_fadeout = false;
				if( string.Compare(l[i], "fadein", true) == 0 ){
					b_fadein = true;
					++i;
				}else if( string.Compare(l[i], "fadeout", true) == 0 ){
					b_fadeout = true;
					++i;
				}
				
				Dictionary<string, float> layout = null;
				if( string.Compare(l[i], "S", true) == 0 ){
					layout = new Dictionary<string, float>();
			        layout.Add("height", 1.88f);
			        layout.Add("center_x", 0.0f);
			        layout.Add("center_y", -0.4f);
					++i;
				}
				else if( string.Compare(l[i], "M", true) == 0 ){
					layout = new Dictionary<string, float>();
			        layout.Add("height", 2.82f);
			        layout.Add("center_x", 0.0f);
			        layout.Add("center_y", -0.77f);
					++i;
				}
				else if( string.Compare(l[i], "XL", true) == 0 ){
					layout = new Dictionary<string, float>();
			        layout.Add("height", 9.02f);
			        layout.Add("center_x", 0.0f);
			        layout.Add("center_y", -2.75f);
					++i;
				}
				else{
					// Without a size word, the default layout (height 2.26, between M at 2.82 and
					// S at 1.88) is used and no field is consumed.
					layout = new Dictionary<string, float>();
			        layout.Add("height", 2.26f);
			        layout.Add("center_x", 0.0f);
			        layout.Add("center_y", -0.58f);
				}
				
				string pose = l[i];
				++i;
				string face = l[i];
				++i;
				
				Vector3 pos;
				// If no position parses, the model keeps its current position, or gets zero if it
				// is new; the scale below falls back the same way, to its current x scale or to 1.
				if( TryParsePos(l, ref i, out pos) == false ){
					LAppModelTheatreBase temp  = GetLive2DCanvas(name);
					if(temp != null){
						pos = temp.transform.localPosition;
					}
					else{
						pos = Vector3.zero;
					}
				}
				float scale;
				if( float.TryParse(l[i], out scale) == false ){
					LAppModelTheatreBase temp  = GetLive2DCanvas(name);
					if(temp != null){
						scale = temp.transform.localScale.x;
					}
					else{
						scale = 1.0f;
					}
				}
				
				LAppModelTheatreBase live2d = SetLive2DParam(name, pose, face, pos, scale, layout);
				// Exactly one of SetFadeIn, SetFadeOut or SetFadeNone is called for each row.
				if(b_fadein == true){
					live2d.GetModel().SetFadeIn();
				}
				else if(b_fadeout == true){
					live2d.GetModel().SetFadeOut();
				}
				else{
					live2d.GetModel().SetFadeNone();
				}
#endregion
			}
			else if( string.Compare(l[0], "paramL2D", true) == 0 ){
#region
				// Row format is paramL2D, key, sub-command, arguments. gaze moves and enables that
				// character's gaze target, or disables it with off. The other sub-commands act on
				// the model found by key: body and face angles, cheek, part opacity, raw
				// parameters and bressBias.
				if( string.Compare(l[2], "gaze", true) == 0 ){
					string name = "gaze_" + l[1].Replace("takuto","kaito").Replace("amane","jin");
					if( L2DGazeList.ContainsKey(name) == true ){
						L2DGazeTarget gaze = L2DGazeList[name];

						if( string.Compare(l[3], "off", true) == 0 ){
							gaze.enable = false;
						}
						else{
							int i = 3 ;
							Vector3 pos;
							if( ParsePos(l, ref i, out pos) == false ){
								Debug.LogError("Script Error:[paramL2D.gaze.pos] scene_" + _num.ToString());
							}

							gaze.gameObject.transform.localPosition = pos;
							gaze.enable = true;
						}
					}
					else{
						Debug.LogError("Script Error:[paramL2D.gaze.tgt] scene_" + _num.ToString());
					}
				}
				else if( string.Compare(l[2], "body", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					LAppModelTheatreBase l2d = GetLive2DCanvas(name);
					if( string.Compare(l[3], "off", true) == 0 ){
						// off resets both body angles to 0.
						l2d.GetModel().SetBodyAngle(0.0f, 0.0f);
					}
					else{
						int i = 3 ;
						Vector2 pos;
						if( ParseXY(l, ref i, out pos) == false ){
							Debug.LogError("Script Error:[paramL2D.body.ang] scene_" + _num.ToString());
						}
						l2d.GetModel().SetBodyAngle(pos.x, pos.y);
					}
				}
				else if( string.Compare(l[2], "face", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					LAppModelTheatreBase l2d = GetLive2DCanvas(name);
					if( string.Compare(l[3], "off", true) == 0 ){
						l2d.GetModel().SetFaceAngle(0.0f, 0.0f, 0.0f);
					}
					else{
						int i = 3 ;
						Vector3 pos;
						if( ParseXYZ(l, ref i, out pos) == false ){
							Debug.LogError("Script Error:[paramL2D.face.ang] scene_" + _num.ToString());
						}
						l2d.GetModel().SetFaceAngle(pos.x, pos.y, pos.z);
					}
				}
				else if( string.Compare(l[2], "cheek", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					LAppModelTheatreBase l2d = GetLive2DCanvas(name);
					if( string.Compare(l[3], "off", true) == 0 ){
						// off sets cheekParam to -1, which is a different value from 0.
						l2d.GetModel().cheekParam = -1.0f;
					}
					else{
						float num;
						if( float.TryParse(l[3],out num) == true ){
							l2d.GetModel().cheekParam = num;
						}
						else{
							Debug.LogError("Script Error:[paramL2D.cheek] scene_" + _num.ToString());
						}
					}
				}
				else if( string.Compare(l[2], "parts", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					LAppModelTheatreBase l2d = GetLive2DCanvas(name);
					string parts;
					parts = l[3];
					if( parts == string.Empty ){
						Debug.LogError("Script Error:[paramL2D.parts] scene_" + _num.ToString());
					}

					float n;
					// off gives 0, on gives 1, a number is used as it is, and anything else gives
					// 1.
					if( string.Compare(l[4], "off", true) == 0 ){
						n = 0.0f;
					}
					else if( string.Compare(l[4], "on", true) == 0 ){
						n = 1.0f;
					}
					else{
						if( float.TryParse(l[4], out n) == false ){
							n = 1.0f;
						}
					}
					l2d.GetModel().SetPartsOpacityList(parts, n);
				}
				else if( string.Compare(l[2], "param", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					LAppModelTheatreBase l2d = GetLive2DCanvas(name);
					string param;
					param = l[3];
					if( param == string.Empty ){
						Debug.LogError("Script Error:[paramL2D.param.name] scene_" + _num.ToString());
					}

					LAppModelTheatre.PARAM_TYPE n_type;
					// set, add, mul or del selects the PARAM_TYPE passed along with the value. An
					// unknown word logs an error and falls back to SET, and an unreadable value
					// becomes 0.
					if( string.Compare(l[4], "set", true) == 0 ){
						n_type = LAppModelTheatre.PARAM_TYPE.SET;
					}
					else if( string.Compare(l[4], "add", true) == 0 ){
						n_type = LAppModelTheatre.PARAM_TYPE.ADD;
					}
					else if( string.Compare(l[4], "mul", true) == 0 ){
						n_type = LAppModelTheatre.PARAM_TYPE.MUL;
					}
					else if( string.Compare(l[4], "del", true) == 0 ){
						n_type = LAppModelTheatre.PARAM_TYPE.DEL;
					}
					else{
						n_type = LAppModelTheatre.PARAM_TYPE.SET;
						Debug.LogError("Script Error:[paramL2D.param.type] scene_" + _num.ToString());
					}

					float n_value;
					if( float.TryParse(l[5], out n_value) == false ){
						n_value = 0.0f;
					}

					l2d.GetModel().SetParamValueList( param, n_type, n_value );
				}
				else if( string.Compare(l[2], "bress", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					LAppModelTheatreBase l2d = GetLive2DCanvas(name);
					// off sets bressBias to 0.
					if( string.Compare(l[3], "off", true) == 0 ){
						l2d.GetModel().bressBias = 0.0f;
					}
					else{
						float num;
						if( float.TryParse(l[3],out num) == true ){
							l2d.GetModel().bressBias = num;
						}
						else{
							Debug.LogError("Script Error:[paramL2D.bress] scene_" + _num.ToString());
						}
					}
				}
#endregion
			}
			else if( string.Compare(l[0], "chara", true) == 0 ){
#region
				// Row format is chara, key, optional fadein or fadeout, position, scale. It shows
				// a card cut through SetCharaParam instead of a Live2D model, and applies no
				// layout.
				string name = l[1].Replace("takuto","kaito").Replace("amane","jin");

				int i = 2;
				bool b_fadein = false;
				bool b_fadeout = false;
				if( string.Compare(l[i], "fadein", true) == 0 ){
					b_fadein = true;
					++i;
				}else if( string.Compare(l[i], "fadeout", true) == 0 ){
					b_fadeout = true;
					++i;
				}else if( L2DCanvasList.ContainsKey(name) == false ){
					b_fadein = true;
				}
				
				Dictionary<string, float> layout = null;
				
				Vector3 pos;
				if( TryParsePos(l, ref i, out pos) == false ){
					LAppModelTheatreBase temp  = GetLive2DCanvas(name);
					if(temp != null){
						pos = temp.transform.localPosition;
					}
					else{
						pos = Vector3.zero;
					}
				}
				float scale;
				if( float.TryParse(l[i], out scale) == false ){
					LAppModelTheatreBase temp  = GetLive2DCanvas(name);
					if(temp != null){
						scale = temp.transform.localScale.x;
					}
					else{
						scale = 1.0f;
					}
				}
				
				LAppModelTheatreBase live2d = SetCharaParam(name, pos, scale, layout);
				if(b_fadein == true){
					live2d.GetModel().SetFadeIn();
				}
				else if(b_fadeout == true){
					live2d.GetModel().SetFadeOut();
				}
				else{
					live2d.GetModel().SetFadeNone();
				}
#endregion
			}
			else if( string.Compare(l[0], "bg", true) == 0 ){
#region
				Vector2 pos;
				// Row format is bg, name, then C, L, R or an x y pair. L and R use ±4096, which
				// SetBgTexture clamps to the texture's edges; an unreadable pair gives the centre.
				if( string.Compare(l[2], "C", true) == 0 ){
					pos = new Vector2(0.0f,0.0f);
				}
				else if( string.Compare(l[2], "L", true) == 0 ){
					pos = new Vector2(4096.0f,0.0f);
				}
				else if( string.Compare(l[2], "R", true) == 0 ){
					pos = new Vector2(-4096.0f,0.0f);
				}
				else{
					float f_x,f_y;
					if( float.TryParse(l[2], out f_x) == true && float.TryParse(l[3], out f_y) == true){
						pos = new Vector2(f_x, f_y);
					}
					else{
						pos = new Vector2(0.0f,0.0f);
					}
				}
				
				// A scripted background always fades in over the previous one.
				SetBgTexture(l[1], pos, true);
#endregion
			}
			else if( string.Compare(l[0], "vo", true) == 0 ){
#region
				string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
				// vo, key, text, optional bias starts text lip sync with a default bias of 0.5.
				// Any other form is vo, key, sheet, cue, optional volume, optional bias: the
				// volume defaults to 1 and the bias to 0.5, and a bias is read only when a volume
				// is present.
				if( string.Compare(l[2], "text", true) == 0 ){
					float n;
					if( float.TryParse(l[3], out n) == false ){
						n = 0.5f;
					}

					SetVoiceText(name, n);
				}
				else{
					float v;
					float lip;
					if( float.TryParse(l[4], out v) == false ){
						v = 1.0f;
						lip = 0.5f;
					}else if( float.TryParse(l[5], out lip) == false ){
						lip = 0.5f;
					}
					SetVoice(name, l[2], l[3], lip, v);

					// Voice cue names are collected for this scene's log entry.
					d_log.voices.Add(l[3]);
				}
#endregion
			}
			else if( string.Compare(l[0], "se", true) == 0 ){
#region
				string sheet = l[1];
				string name = l[2];
				SetSePlay(sheet, name);
#endregion
			}
			else if( string.Compare(l[0], "bgm", true) == 0 ){
#region
				// BGM sub-commands are compared case-sensitively, unlike the row command itself.
				string cmd = l[1];
				if(cmd == "play"){
					string sheet = l[2];
					string name = l[3];
					float vol;
					float fade;
					// bgm play, sheet, cue, optional fade, optional volume: the fade is field 4
					// and the volume field 5, and both default to 1. Example: bgm play, S, C, 2,
					// 0.6 fades in over 2 to a volume of 0.6.
					if( float.TryParse(l[4], out fade) == false ){
						vol = 1.0f;
						fade = 1.0f;
					}else if( float.TryParse(l[5], out vol) == false ){
						vol = 1.0f;
					}
					SetBgmPlay(sheet, name, fade, vol);
				}
				else if(cmd == "fade"){
					float delay;
					float fade;
					float vol;
					// bgm fade, optional delay, optional fade time, optional volume. With no
					// arguments it fades to 0 over 1 and then stops the track; a delay of 999
					// waits for the text to finish.
					if( float.TryParse(l[2], out delay) == false ){
						vol = 0.0f;
						fade = 1.0f;
						delay = 0.0f;
					}else if( float.TryParse(l[3], out fade) == false ){
						vol = 0.0f;
						fade = 1.0f;
					}else if( float.TryParse(l[4], out vol) == false ){
						vol = 0.0f;
					}
					SetBgmFade(delay, fade, vol);
				}
				else if(cmd == "stop"){
					SetBgmStop();
				}
				else if(cmd == "pause"){
					SetBgmPause(true);
				}
				else if(cmd == "resume"){
					SetBgmPause(false);
				}
				else{
					Debug.LogError("Script Error:[bgm.command] command - " + cmd);
				}
#endregion
			}
			else if( string.Compare(l[0], "effect", true) == 0 ){
#region
				string name = l[1];
				
				// frame shows or hides MemoirFrame; mask shows FrontMask with the given colour and
				// an alpha defaulting to 1, unless the argument is del.
				if(name == "frame"){
					if( string.Compare(l[2], "del", true) == 0 ){
						MemoirFrame.SetActive(false);
					}
					else{
						MemoirFrame.SetActive(true);
					}
				}
				else if(name == "mask"){
					if( string.Compare(l[2], "del", true) == 0 ){
						FrontMask.SetActive(false);
					}
					else{
						FrontMask.SetActive(true);
						int cnt = 2;
						Color color = ParseColor(l, ref cnt);
						float alpha;
						if(float.TryParse(l[cnt], out alpha) == false){
							alpha = 1.0f;
						}
						FrontMaskTex.color = color;
						FrontMaskTex.alpha = alpha;
					}
				}
				else if( string.Compare(l[2], "del", true) == 0 ){
					DelEffect(name, EffectFront);
					DelEffect(name, EffectRear);
					DelEffect(name, EffectBg);
				}
				else if( string.Compare(l[2], "stop", true) == 0 ){
					StopEffect(name, EffectFront);
					StopEffect(name, EffectRear);
					StopEffect(name, EffectBg);
				}
				else{
					// Otherwise field 2 picks the layer (rear, bg, anything else front), followed
					// by a position and an optional scale.
					GameObject target;
					if( string.Compare(l[2], "rear", true) == 0 ){
						target = EffectRear;
					}
					else if( string.Compare(l[2], "bg", true) == 0 ){
						target = EffectBg;
					}
					else{
						target = EffectFront;
					}
					int i = 3;
					Vector3 pos;
					if( ParsePos(l, ref i, out pos) == false ){
						Debug.LogError("Script Error:[effect.pos] scene_" + _num.ToString());
					}
					float scale;
					if( float.TryParse(l[i],out scale) == false ){
						scale = 1.0f;
					}
					SetEffect(name, target, pos, scale);
				}
#endregion
			}
			else if( string.Compare(l[0], "move", true) == 0 ){
#region
				// Row format is move, target, optional easing, delay, time, from, optional to.
				// With two positions, the target jumps to from and tweens to to; with one
				// position, it tweens from where it is to that position. The bg target parses its
				// positions with ParsePosBG.
				GameObject target = GetTargetObject(l[1]);
				
				int cnt = 2;
				UITweener.Method method = ParseMethod(l, ref cnt);
				
				float delay;
				float time;
				if( float.TryParse(l[cnt], out delay) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[move.delay] scene_" + _num.ToString());
				}
				
				if( float.TryParse(l[cnt], out time) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[move.time] scene_" + _num.ToString());
				}
				
				Vector3 from;
				Vector3 to;
				
				if( l[1] == "bg" ){
					if( ParsePosBG(l, ref cnt, out from) == false ){
						Debug.LogError("Script Error:[move.from(to)] scene_" + _num.ToString());
					}
					// The empty trailing field left by parsing marks the end of the row, meaning
					// no second position was given.
					if( l[cnt] != string.Empty ){
						if( ParsePosBG(l, ref cnt, out to) == false ){
							Debug.LogError("Script Error:[move.to] scene_" + _num.ToString());
						}
						target.transform.localPosition = from;
					}
					else{
						to = from;
					}
				}else{
					if( ParsePos(l, ref cnt, out from) == false ){
						Debug.LogError("Script Error:[move.from(to)] scene_" + _num.ToString());
					}
					if( l[cnt] != string.Empty ){
						if( ParsePos(l, ref cnt, out to) == false ){
							Debug.LogError("Script Error:[move.to] scene_" + _num.ToString());
						}
						target.transform.localPosition = from;
					}
					else{
						to = from;
					}
				}
				// Begin starts the tween, and DestroyComponent is registered one-shot on its
				// finish. isAnimActive counts any tweener present under L2DPanel, enabled or not.
				TweenPositionExt twn = TweenPositionExt.Begin(target, time, to);
				twn.delay = delay;
				twn.method = method;
				twn.ignoreTimeScale = false;
				EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.DestroyComponent), true);
#endregion
			}
			else if( string.Compare(l[0], "scale", true) == 0 ){
#region
				GameObject target = GetTargetObject(l[1]);
				
				int cnt = 2;
				UITweener.Method method = ParseMethod(l, ref cnt);
				
				float delay;
				float time;
				if( float.TryParse(l[cnt], out delay) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[scale.delay] scene_" + _num.ToString());
				}
				
				if( float.TryParse(l[cnt], out time) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[scale.time] scene_" + _num.ToString());
				}
				
				float to_f;
				
				// With two numbers, the first snaps the x and y scale and the second is the
				// target; with one number, the tween starts from the current scale. z stays 1.
				// Example: 0.5 1.2 sets the scale to 0.5 and then grows it to 1.2.
				if( float.TryParse(l[cnt+1], out to_f) == true ){
					float vx = float.Parse(l[cnt]);
					target.transform.localScale = new Vector3(vx,vx,1.0f);
				}
				else if( float.TryParse(l[cnt], out to_f) == false ){
					Debug.LogError("Script Error:[scale.to] scene_" + _num.ToString());
				}

				TweenScaleExt twn = TweenScaleExt.Begin(target, time, new Vector3(to_f,to_f,1.0f));
				twn.delay = delay;
				twn.method = method;
				twn.ignoreTimeScale = false;
				EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.DestroyComponent), true);
#endregion
			}
			else if( string.Compare(l[0], "alpha", true) == 0 ){
#region
				GameObject target = GetTargetObject(l[1]);
				
				int cnt = 2;
				UITweener.Method method = ParseMethod(l, ref cnt);
				
				float delay;
				float time;
				if( float.TryParse(l[cnt], out delay) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[alpha.delay] scene_" + _num.ToString());
				}
				
				if( float.TryParse(l[cnt], out time) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[alpha.time] scene_" + _num.ToString());
				}
				
				float from;
				float to;
				
				// Both from and to must be numbers for the alpha tween.
				if( float.TryParse(l[cnt], out from) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[alpha.from] scene_" + _num.ToString());
				}

				if( float.TryParse(l[cnt], out to) == true ){
					cnt++;
				}
				else{
					Debug.LogError("Script Error:[alpha.to] scene_" + _num.ToString());
				}

				TweenAlphaExt twn = TweenAlphaExt.Begin(target, time, from, to);
				twn.delay = delay;
				twn.method = method;
				twn.ignoreTimeScale = false;
				EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.DestroyComponent), true);
#endregion
			}
			else if( string.Compare(l[0], "shake", true) == 0 ){
#region
				// Row format is shake, target, delay, time, speed, then two XYZ triples for from
				// and to, with a random shake pattern; wave below reads the same fields and uses
				// the WAVE pattern.
				GameObject target = GetTargetObject(l[1]);
				
				float delay;
				float time;
				float spd;
				if(float.TryParse(l[2], out delay) == false){
					Debug.LogError("Script Error:[shake.delay] scene_" + _num.ToString());
				}
				if(float.TryParse(l[3], out time) == false){
					Debug.LogError("Script Error:[shake.time] scene_" + _num.ToString());
				}
				if(float.TryParse(l[4], out spd) == false){
					Debug.LogError("Script Error:[shake.spd] scene_" + _num.ToString());
				}
				
				int cnt = 5;
				
				Vector3 from;
				Vector3 to;
				
				if( ParseXYZ(l, ref cnt, out from) == false ){
					Debug.LogError("Script Error:[shake.from] scene_" + _num.ToString());
				}
				if( ParseXYZ(l, ref cnt, out to) == false ){
					Debug.LogError("Script Error:[shake.to] scene_" + _num.ToString());
				}
				TweenShake twn = TweenShake.Begin(target, time, spd, from, to, TweenShake.SHAKE_TYPE.RANDOM);
				twn.delay = delay;
				twn.ignoreTimeScale = false;
				EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.DestroyComponent), true);
#endregion
			}
			else if( string.Compare(l[0], "wave", true) == 0 ){
#region
				GameObject target = GetTargetObject(l[1]);
				
				float delay;
				float time;
				float spd;
				if(float.TryParse(l[2], out delay) == false){
					Debug.LogError("Script Error:[wave.delay] scene_" + _num.ToString());
				}
				if(float.TryParse(l[3], out time) == false){
					Debug.LogError("Script Error:[wave.time] scene_" + _num.ToString());
				}
				if(float.TryParse(l[4], out spd) == false){
					Debug.LogError("Script Error:[wave.spd] scene_" + _num.ToString());
				}
				
				int cnt = 5;
				
				Vector3 from;
				Vector3 to;
				
				if( ParseXYZ(l, ref cnt, out from) == false ){
					Debug.LogError("Script Error:[wave.from] scene_" + _num.ToString());
				}
				if( ParseXYZ(l, ref cnt, out to) == false ){
					Debug.LogError("Script Error:[wave.to] scene_" + _num.ToString());
				}
				TweenShake twn = TweenShake.Begin(target, time, spd, from, to, TweenShake.SHAKE_TYPE.WAVE);
				twn.delay = delay;
				twn.ignoreTimeScale = false;
				EventDelegate.Add(twn.onFinished, new EventDelegate.Callback(twn.DestroyComponent), true);
#endregion	
			}
			else if( string.Compare(l[0], "fadein", true) == 0 ){
#region
				// fadein and fadeout take delay, time, then a colour; an empty colour is white,
				// and a delay of 999 waits for the text to finish.
				int cnt = 3;
				Color color = ParseColor(l, ref cnt);
				SetFadeMask(FADETYPE._IN, float.Parse(l[1]), float.Parse(l[2]), color);
#endregion
			}
			else if( string.Compare(l[0], "fadeout", true) == 0 ){
#region
				int cnt = 3;
				Color color = ParseColor(l, ref cnt);
				SetFadeMask(FADETYPE._OUT, float.Parse(l[1]), float.Parse(l[2]), color);
#endregion
			}
			else if( string.Compare(l[0], "wait", true) == 0 ){
#region
				// wait, seconds, optional notap: after that many seconds, Update stops the voices
				// and advances. notap keeps the return icon hidden and tap skip off for this
				// scene.
				SetAutoSkip(float.Parse(l[1]));
				if( string.Compare(l[2], "notap", true) == 0 ){
					m_bTapSkipEnable = false;
				}
#endregion
			}
			else{
				// An empty command field, as on blank rows, is ignored silently.
				if(l[0] != string.Empty){
					Debug.LogWarning("Script Warning: unknown command" + l[0]);
				}
			}
		}

		// A scene with no text row hides the box, and only scenes with text add a log entry.
		if(bTextCheck == false){
			CloseTextArea();
		}
		else{
			TextLogDataList.Add(d_log);
		}
	}

	private UITweener.Method ParseMethod(string[] _s, ref int _count){
		// Reads an optional easing word at _count and advances past it only when it matches.
		// Otherwise it returns EaseInOut and leaves _count alone, so that field is read as the
		// delay.
		UITweener.Method res;
		if( string.Compare(_s[_count], "linear", true) == 0 ){
			res = UITweener.Method.Linear;
				_count++;
		}
		else if( string.Compare(_s[_count], "easein", true) == 0 ){
			res = UITweener.Method.EaseIn;
				_count++;
		}
		else if( string.Compare(_s[_count], "easeout", true) == 0 ){
			res = UITweener.Method.EaseOut;
				_count++;
		}
		else if( string.Compare(_s[_count], "easeinout", true) == 0 ){
			res = UITweener.Method.EaseInOut;
				_count++;
		}
		else if( string.Compare(_s[_count], "bouncein", true) == 0 ){
			res = UITweener.Method.BounceIn;
				_count++;
		}
		else if( string.Compare(_s[_count], "bounceout", true) == 0 ){
			res = UITweener.Method.BounceOut;
				_count++;
		}
		else{
			res = UITweener.Method.EaseInOut;
		}
		return res;
	}

	private Color ParseColor(string[] _s, ref int _count){
		// Reads a colour name, or three numbers r g b in Unity's 0–1 range, at _count, and
		// advances past the fields it used. An empty field gives white without advancing, which is
		// how a row with no colour ends. An unreadable value logs an error and also gives white
		// without advancing.
		Color c;
		if( string.Compare(_s[_count], "black", true) == 0 ){
			c = Color.black;
			_count++;
		}
		else if( string.Compare(_s[_count], "blue", true) == 0 ){
			c = Color.blue;
			_count++;
		}
		else if( string.Compare(_s[_count], "red", true) == 0 ){
			c = Color.red;
			_count++;
		}
		else if( string.Compare(_s[_count], "yellow", true) == 0 ){
			c = Color.yellow;
			_count++;
		}
		else if( string.Compare(_s[_count], "green", true) == 0 ){
			c = Color.green;
			_count++;
		}
		else if( string.Compare(_s[_count], "grey", true) == 0 ||
			     string.Compare(_s[_count], "gray", true) == 0){
			c = Color.grey;
			_count++;
		}
		else if( string.Compare(_s[_count], "magenta", true) == 0 ){
			c = Color.magenta;
			_count++;
		}
		else if( string.Compare(_s[_count], "cyan", true) == 0 ){
			c = Color.cyan;
			_count++;
		}
		else if( string.Compare(_s[_count], "white", true) == 0 ||
			      _s[_count] == string.Empty){
			c = Color.white;
			if(_s[_count] != string.Empty){
				_count++;
			}
		}
		else{
			float r,g,b;
			// Example: 1, 0.5, 0 gives an orange colour and moves _count forward by 3.
			if(float.TryParse(_s[_count],out r) == true &&
			   float.TryParse(_s[_count+1],out g) == true &&
			   float.TryParse(_s[_count+2],out b) == true){
				c = new Color(r,g,b,1.0f);
				_count += 3;
			}
			else{
				c = Color.white;
				Debug.LogError("Script Error:[*.color]");
			}
		}
		return c;
	}

	private GameObject GetTargetObject(string _name){
		// Resolves a script target in a fixed order: bg (the newest background layer), text,
		// frame, mask, a character canvas by canonical key, a gaze target by its "gaze_" key, then
		// effect instances by raw name in the front, rear and background layers. The first match
		// wins; an unknown name logs an error and returns null.
		if( _name == "bg" ){
			return GetBgFrontObject();
		}
		else if( _name == "text" ){
			return TextAreaBase;
		}
		else if( _name == "frame" ){
			return MemoirFrame;
		}
		else if( _name == "mask" ){
			return FrontMask;
		}
		else{
			string com = _name.Replace("takuto","kaito").Replace("amane","jin");
			if(  L2DCanvasList.ContainsKey(com)== true ){
				return L2DCanvasList[com].gameObject;
			}
			else if( L2DGazeList.ContainsKey(com) == true ){
				return L2DGazeList[com].gameObject;
			}
			Transform front = EffectFront.transform.FindChild(_name);
			if( front != null ){
				return front.gameObject;
			}
			Transform rear = EffectRear.transform.FindChild(_name);
			if( rear != null ){
				return rear.gameObject;
			}
			Transform bg = EffectBg.transform.FindChild(_name);
			if( bg != null ){
				return bg.gameObject;
			}
		}
		Debug.LogError("Script Error:[*.target] unknown target - " + _name);
		return null;
	}

	public static string GetCharaNameID(int _id){
		// Valid IDs are 0 to 7; a -1 from GetCharaID must be handled before calling this or
		// GetCharaColor.
		return StorySceneView.chara_name[_id];
	}
	public static Color GetCharaColor(int _id){
		return StorySceneView.chara_color[_id];
	}
	public static int GetCharaID(string _name){
		// Maps a speaker key to an index into chara_name and chara_color. The empty key shares 0
		// with the player, alias keys map to the same IDs as their canonical keys, and "other" and
		// unknown keys give -1.
		switch(_name){
		case "":
		case "ore":
			return 0;
		case "kyo":
			return 1;
		case "iori":
			return 2;
		case "sosei":
			return 3;
		case "hinata":
			return 4;
		case "takuto":
		case "kaito":
			return 5;
		case "amane":
		case "jin":
			return 6;
		case "subaru":
			return 7;
		case "other":
		default:
			return -1;
		}
	}

	//スキップやつ
	private bool	auto_skip = false;
	/// <summary>
	/// Countdown set by a wait row; Update advances to the next scene when it reaches 0.
	/// </summary>
	private float	auto_skip_time = 0.0f;
	/// <summary>
	/// Cleared by a wait row with notap; each SetScene and the end of the script set it back to
	/// true.
	/// </summary>
	private bool	m_bTapSkipEnable = true;

	public void SetAutoSkip(float _time){
		// Replaces any countdown already running.
		auto_skip = true;
		auto_skip_time = _time;
	}
	public void StopAutoSkip(){
		auto_skip = false;
		auto_skip_time = 0.0f;
	}

	public void SkipScene(){
		// Stops voices and SE and cancels the countdown; BGM and tweens continue.
		foreach(LAppModelTheatreBase l in L2DCanvasList.Values){
			l.GetModel().StopVoice();
		}
		otherVoice.Stop();
		storySE.Stop();
		auto_skip = false;
		auto_skip_time = 0.0f;
	}

	public bool SetNextScene(){
		// Example: with 3 scenes, calls from scene 0 run scenes 1 and 2. The third call leaves
		// scene_num at 3 and returns false, and isSceneAllEnd becomes true.
		++scene_num;
		if(scene_num < scene_max){
			SetScene(scene_num);
			return true;
		}
		m_bTapSkipEnable = true;
		return false;
	}

	//なんかアニメとか

	public bool isVoiceActive(){
		// True if any model voice or otherVoice is playing; SE and BGM are not counted.
		foreach(LAppModelTheatreBase l in L2DCanvasList.Values){
			if(l.GetModel().isVoicePlaying() == true)
			{
				return true;
			}
		}
		if( otherVoice.status == CriAtomSource.Status.Playing ){
			return true;
		}
		return false;
	}

	public bool isTextActive(){
		// True only while the box is shown and its text is still typing; hidden text counts as
		// done.
		return (TextAreaBase.activeSelf == true && TextAreaAnim.isFinished() == false);
	}

	public bool isAnimActive(){
		UITweener[] twns = null;
		// Under L2DPanel, the mere presence of a tweener counts, enabled or not; on the two
		// background layers and the text box, only enabled tweeners count.
		twns = L2DPanel.GetComponentsInChildren<UITweener>();
		if(twns.Length > 0)
		{
			return true;
		}

		twns = BgFront.GetComponents<UITweener>();
		foreach(UITweener twn in twns){
			if(twn.enabled == true)
			{
				return true;
			}
		}

		twns = BgRear.GetComponents<UITweener>();
		foreach(UITweener twn in twns){
			if(twn.enabled == true)
			{
				return true;
			}
		}

		twns = TextAreaBase.GetComponents<UITweener>();
		foreach(UITweener twn in twns){
			if(twn.enabled == true)
			{
				return true;
			}
		}

		return false;
	}

	public enum FADETYPE{
		_IN,
		_OUT,
	}
	public void SetFadeMask(FADETYPE _type, float _delay, float _time, Color _color){
		// Fades the full-screen mask. _IN goes from opaque to clear and hides the mask on finish
		// through FadeMaskEnd; _OUT goes from clear to opaque and leaves the mask shown. A delay
		// of 999 or more starts the tween with no delay but hides the mask at once and sets
		// m_bTextEndFade, so Update reactivates the mask after the text finishes.
		FadeMask.SetActive(true);
		FadeMask.GetSafeComponent<UIWidget>().color = _color;
		TweenAlpha twn = FadeMask.GetSafeComponent<TweenAlpha>();
		if( _type == FADETYPE._IN ){
			twn.from = 1.0f;
			twn.to = 0.0f;
			EventDelegate del = new EventDelegate();
			// Registered one-shot by method name, so each fade-in hides the mask only once.
			del.Set(this, "FadeMaskEnd");
			EventDelegate.Add(twn.onFinished, del, true);
		}
		else{
			twn.from = 0.0f;
			twn.to = 1.0f;
		}
		twn.ResetToBeginning();
		if(_delay >= 999.0f){
			twn.delay = 0.0f;
			twn.duration = _time;
			twn.Play(true);
			FadeMask.SetActive(false);
			m_bTextEndFade = true;
		}
		else{
			twn.delay = _delay;
			twn.duration = _time;
			twn.Play(true);
		}
	}
	//フェードマスク終了
	public void FadeMaskEnd()
	{
		FadeMask.SetActive(false);
	}
	
	public bool isFadeMaskActive(){
		// True while the mask's alpha tween component is enabled.
		return FadeMask.GetSafeComponent<TweenAlpha>().enabled;
	}
	
	public bool isEffectActive(){
		// True while any layer still holds an effect instance whose name lacks "_loop".
		foreach(Transform child in EffectFront.transform) {
			//_loopはエフェクト終了しないので、判定対象から除去
			if(child.name.IndexOf("_loop") < 0){
				return true;
			}
		}
		foreach(Transform child in EffectRear.transform) {
			if(child.name.IndexOf("_loop") < 0){
				return true;
			}
		}
		foreach(Transform child in EffectBg.transform) {
			if(child.name.IndexOf("_loop") < 0){
				return true;
			}
		}
		return false;
	}

	public bool isSceneAllEnd(){
		// True once SetNextScene has moved past the last scene.
		return (scene_num >= scene_max);
	}

	//事前ロード関連
	public bool IsPreLoadFinshed(){
		// Reports false until a script is set, every pending background, effect and character
		// texture load reports ready, and every Live2D model has initialized. It only reads state,
		// so it can be polled every frame.
		if(ScriptData == null){
			return false;
		}
		foreach(TextureAssetCallBack cb in BgTexCbList.Values){
			if(cb.IsReady == false){
				return false;
			}
		}
		foreach(TextureAdxCallBack cb in BgTexAdxCbList.Values){
			if(cb.IsReady == false){
				return false;
			}
		}
		foreach(AssetBundleAdxCallBack cb in EffAssetAdxCbList.Values){
			if(cb.IsReady == false){
				return false;
			}
		}
		foreach(TextureAssetCallBack cb in CharaTexCbList){
			if(cb.IsReady == false){
				return false;
			}
		}
		
		foreach(LAppModelTheatreBase l in L2DCanvasList.Values){
			if(l.GetModel().isInitialized() == false){
				return false;
			}
		}
		return true;
	}

	public void SetPreLoadData(){
		// Moves finished loads into BgTexture and EffectPrefab and clears the pending lists. A
		// load that is not ready yet is dropped, which is why this must follow IsPreLoadFinshed.
		// Names are unique here because InitSceneData skips any name that is already cached or
		// pending.
		foreach(TextureAssetCallBack cb in BgTexCbList.Values){
			if(cb.IsReady == true){
				BgTexture.Add(cb.AssetName, cb.GetUITexture());
			}
		}
		BgTexCbList.Clear();


		foreach(TextureAdxCallBack cb in BgTexAdxCbList.Values){
			if(cb.IsReady == true){
				BgTexture.Add(cb.AssetName, cb.GetUITexture());
			}
		}
		BgTexAdxCbList.Clear();
		
		foreach(AssetBundleAdxCallBack cb in EffAssetAdxCbList.Values){
			if(cb.IsReady == true){
				GameObject go = (GameObject)cb.GetAssetBundle().mainAsset;
				EffectPrefab.Add(cb.AssetName, go);
				// Unload(false) releases the bundle but keeps the loaded prefab usable.
				cb.GetAssetBundle().Unload(false);
			}
		}
		EffAssetAdxCbList.Clear();
	}

	private void InitSceneData(){
		// Parses ScriptData, then tears down what the previous script created: temporary textures,
		// models, gaze targets, effects, SE and BGM. It then walks every row of every scene to
		// start loads for what the script will need, and finally resets the background layers and
		// the scene index.
		if( ScriptDataType == SCRIPTDATATYPE._TSV ){
			ParseTSV(ScriptData);
		}else{
			ParseCSV(ScriptData);
		}
		//以前のプリロード残り掃除
		foreach(GameObject o in tmpTexList){
			Destroy(o);
		}
		tmpTexList.Clear();
		BgTexCbList.Clear();
		BgTexAdxCbList.Clear();
		CharaTexCbList.Clear();

		foreach(LAppModelTheatreBase l in L2DCanvasList.Values){
			DestroyImmediate(l.gameObject);
		}
		L2DCanvasList.Clear();
		foreach(L2DGazeTarget l in L2DGazeList.Values){
			Destroy(l.gameObject);
		}
		L2DGazeList.Clear();

		foreach(Transform child in EffectFront.transform) {
			Destroy(child.gameObject);
		}
		foreach(Transform child in EffectRear.transform) {
			Destroy(child.gameObject);
		}
		foreach(Transform child in EffectBg.transform) {
			Destroy(child.gameObject);
		}

		storySE.Stop();
		SetBgmStop();
		
		//とりあえずプリロード
		foreach( List< string[] > s in SceneData ){
			foreach( string[] l in s ){
				if( string.Compare(l[0], "bg", true) == 0 ){
					string name = l[1];
					// A background name is loaded only once, even if several rows use it or it is
					// cached from an earlier script.
					if(BgTexture.ContainsKey(name) == false && BgTexCbList.ContainsKey(name) == false && BgTexAdxCbList.ContainsKey(name) == false ){
						// card_ names load through TextureAssetCallBack with the ChromaPack
						// shader; other names load as JPEG files from drama/BG.
						if(name.IndexOf("card_") >= 0){
							GameObject go_tex = new GameObject("tmptex");
							UITexture tex = go_tex.AddComponent<UITexture>();
							go_tex.transform.parent = this.transform;
							go_tex.SetActive(false);
							tmpTexList.Add(go_tex);
							tex.shader = Shader.Find("Unlit/ChromaPack Opaque");
							TextureAssetCallBack cb = null;
							cb = new TextureAssetCallBack(ref tex, name);
							BgTexCbList.Add(name, cb);
						}
						else{
							GameObject go_tex = new GameObject("tmptex");
							UITexture tex = go_tex.AddComponent<UITexture>();
							go_tex.transform.parent = this.transform;
							go_tex.SetActive(false);
							tmpTexList.Add(go_tex);
							TextureAdxCallBack cb = null;
							cb = new TextureAdxCallBack(ref tex,name,"drama/BG/" + name + ".jpg");
							BgTexAdxCbList.Add(name, cb);
						}
					}
				}
				else if( string.Compare(l[0], "vo", true) == 0 ){
					if( string.Compare(l[2], "text", true) != 0 ){
						// A voice sheet is registered only if it is not already known. Sheets
						// whose names contain Drama come from drama/voice through the ADX binder,
						// and others from local files; se rows below skip the already-known check.
						if( CriAtom.GetCueSheet(l[2]) == null ){
							if(l[2].IndexOf("Drama") >= 0){
								CriAtom.AddCueSheet(l[2], "drama/voice/" + l[2] + ".acb", "drama/voice/" + l[2] + ".awb", AdxFileManager.GetInstance(true).GetBinder() );
							}
							else if(string.Compare(l[2], "CommonSE", true) != 0){ //CommonSEは常駐させるので別処理
								Utility.CriAtomAddCueSheetByLocal(l[2], l[2] + ".acb", l[2] + ".awb");
							}
						}
					}
				}
				else if( string.Compare(l[0], "se", true) == 0 ){
					if(l[1].IndexOf("Drama") >= 0){
						CriAtom.AddCueSheet(l[1], "drama/voice/" + l[1] + ".acb", "drama/voice/" + l[1] + ".awb", AdxFileManager.GetInstance(true).GetBinder() );
					}
					else if(string.Compare(l[1], "CommonSE", true) != 0){ //CommonSEは常駐させるので別処理
						Utility.CriAtomAddCueSheetByLocal(l[1], l[1] + ".acb", l[1] + ".awb");
					}
				}
				else if( string.Compare(l[0], "effect", true) == 0 ){
					string name = l[1];
					// frame and mask are built-in objects. Any other effect name starts one bundle
					// load from drama/effect, unless it is already cached or pending.
					if(name != "frame" && name != "mask"){
						if(EffectPrefab.ContainsKey(name) == false && EffAssetAdxCbList.ContainsKey(name) == false ){
							AssetBundle ab = new AssetBundle();
							AssetBundleAdxCallBack cb = null;
							cb = new AssetBundleAdxCallBack(ref ab, name, "drama/effect/Android/" + name + ".unity3d");
							EffAssetAdxCbList.Add(name, cb);
						}
					}
				}
				else if( string.Compare(l[0], "charaL2D", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					// Creates each Live2D model now, parked at x -1200 with the idle pose and
					// normal face, so it can finish loading before IsPreLoadFinshed reports ready.
					if(L2DCanvasList.ContainsKey(name) == false){
						SetLive2DParam(name, "idle", "normal", new Vector3(-1200.0f,0.0f,0.0f), 1.0f, null);
					}
				}
				else if( string.Compare(l[0], "chara", true) == 0 ){
					string name = l[1].Replace("takuto","kaito").Replace("amane","jin");
					// Every chara row starts its own texture load, repeated names included.
					GameObject go_tex = new GameObject("tmptex");
					UITexture tex = go_tex.AddComponent<UITexture>();
					go_tex.transform.parent = this.transform;
					go_tex.SetActive(false);
					tmpTexList.Add(go_tex);
					TextureAssetCallBack cb = null;
					cb = new TextureAssetCallBack(ref tex, name);
					CharaTexCbList.Add(cb);
				}
			}
		}

		// Both background layers are hidden and BgFlip reset, so the first SetBgTexture draws into
		// BgFront.
		BgFlip = true;
		BgFront.SetActive(false);
		BgRear.SetActive(false);

		scene_num = 0;
	}

	private void PresetFirstScene(){
		// Draws scene 0's background rows without fading, using the same position rules as the bg
		// command, so a background is in place before StartScene. SetScene(0) then draws the same
		// rows again, with a fade, into the other layer.
		foreach( string[] l in SceneData[0]){
			if( string.Compare(l[0], "bg", true) == 0 ){
				Vector2 pos;
				if( string.Compare(l[2], "C", true) == 0 ){
					pos = new Vector2(0.0f,0.0f);
				}
				else if( string.Compare(l[2], "L", true) == 0 ){
					pos = new Vector2(4096.0f,0.0f);
				}
				else if( string.Compare(l[2], "R", true) == 0 ){
					pos = new Vector2(-4096.0f,0.0f);
				}
				else{
					float f_x,f_y;
					if( float.TryParse(l[2], out f_x) == true && float.TryParse(l[3], out f_y) == true){
						pos = new Vector2(f_x, f_y);
					}
					else{
						pos = new Vector2(0.0f,0.0f);
					}
				}
				SetBgTexture(l[1], pos, false);
			}
		}
	}

	
	public void Init(){
		// Clearing ScriptData keeps IsPreLoadFinshed false until SetScript runs; the text box and
		// fade mask start hidden and Update stays idle.
		start_scene = false;
		ScriptData = null;
		TextAreaBase.SetActive(false);
		FadeMask.SetActive(false);
	}

	// スクリプト設定
	// _script: スクリプトデータ
	// _type: ファイルのタイプ(_CSV or _TSV)

	public void SetScript(string _script, SCRIPTDATATYPE _type = SCRIPTDATATYPE._TSV){
		// Parsing and preloading start immediately.
		ScriptData = _script;
		ScriptDataType = _type;
		InitSceneData();
	}

	//モノビヘイビア

	private void Awake(){
		scene_num = 0;
		start_scene = false;
		CriAtom.SetBusAnalyzer(true);

		// The text area lookups must happen before InitTextArea or any other text method.
		AwakeTextArea();

		// All audio sources are added to this object at runtime: one voice source, two looping BGM
		// sources with paired volume tweens kept disabled until a fade needs them, and one
		// non-looping SE source.
		otherVoice = gameObject.AddComponent<CriAtomSource>();

		storyBGM = new CriAtomSource[2];
		storyBGM[0] = gameObject.AddComponent<CriAtomSource>();
		storyBGM[0].loop = true;
		storyBGM[0].use3dPositioning = false;
		storyBGM[1] = gameObject.AddComponent<CriAtomSource>();
		storyBGM[1].loop = true;
		storyBGM[1].use3dPositioning = false;

		storyBGMTween = new TweenAdxVolume[2];
		storyBGMTween[0] = gameObject.AddComponent<TweenAdxVolume>();
		storyBGMTween[0].audioSource = storyBGM[0];
		storyBGMTween[0].enabled = false;
		storyBGMTween[1] = gameObject.AddComponent<TweenAdxVolume>();
		storyBGMTween[1].audioSource = storyBGM[1];
		storyBGMTween[1].enabled = false;

		bgm_current_source = 0;

		storySE = gameObject.AddComponent<CriAtomSource>();
		storySE.loop = false;
		storySE.use3dPositioning = false;
	}

	private void Update(){
		// Nothing here runs until StartScene.
		if(start_scene == true){
			UpdateTextLip();
			if(auto_skip == true){
				auto_skip_time -= Time.deltaTime;
				// When the countdown ends, voices and SE stop and the next scene starts; auto play
				// continues only if that scene has its own wait row.
				if(auto_skip_time <= 0.0f){
					SkipScene();
					SetNextScene();
				}
			}

			// Once the text has finished and tapping is allowed, the return icon shows and any
			// fade deferred by a 999 delay starts, with each flag cleared so it fires once. A
			// notap wait keeps the icon hidden and the deferred fades waiting.
			if(TextAreaAnim.isFinished() == true && m_bTapSkipEnable == true){
				TextRet.SetActive(true);
				if(m_bTextEndFade == true){
					FadeMask.SetActive(true);
					m_bTextEndFade = false;
				}
				if(m_bTextEndFadeBGM == true){
					storyBGMTween[bgm_current_source].PlayForward();
					m_bTextEndFadeBGM = false;
				}
			}
			else{
				TextRet.SetActive(false);
			}
		}
	}
}
