/*
 * Drives one Live2D character in a theatre scene. It loads the model, textures, expressions,
 * physics, pose and motions through the CriFs file binder, then each frame layers motion, blink,
 * expression, gaze, sway, lip sync and fades onto the model parameters and draws it through the
 * parent's transform. Init or Renew must run before SetModel, because they create the voice source
 * and analyzer, the target-point managers and the override dictionaries that InitModel and
 * UpdateParam use. The updating and initialized flags keep UpdateParam and Draw idle while the
 * loading coroutines run. When the main motion finishes, UpdateParam calls NextMotionGroup to pick
 * the next clip, and card cut mode swaps the model for a flat texture that follows the same fade
 * state.
 */
using UnityEngine;
using live2d;
using live2d.framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class LAppModelTheatre : L2DBaseModel
{
    /// <summary>
    /// Shared random source for idle motions, random motions and random expressions; NextDouble()
    /// times a count gives an index from 0 to count minus one.
    /// </summary>
    System.Random rand = new System.Random();
    /// <summary>
    /// Owner object that supplies the render layer, the width and height that scale the model
    /// plane, the transform used for drawing and gaze offsets, and the GameObject that holds the
    /// voice component.
    /// </summary>
    public LAppModelTheatreBase parent;
    /// <summary>
    /// Directory prefix, ending in a slash, that every model-relative file path from the settings
    /// is appended to.
    /// </summary>
    private string modelHomeDir;
    private ModelSetting modelSetting;

    /// <summary>
    /// Voice cue player; Init reuses one already on the parent object or adds one, and Dispose
    /// destroys it.
    /// </summary>
    private CriAtomSource voice;
    /// <summary>
    /// Attached to the voice in InitModel; its channel 0 RMS level drives the ADX lip sync.
    /// </summary>
    private CriAtomExPlayerOutputAnalyzer voice_analizer;

    /// <summary>
    /// Smoothed gaze target fed to setDrag every frame; its speed limits are overwritten from
    /// gazeSpeedMax and gazeSpeedMaxTime before each update.
    /// </summary>
    private L2DTargetPointTheatre dragMgr;
    /// <summary>
    /// Its X and Y are added to PARAM_BODY_ANGLE_X and PARAM_BODY_ANGLE_Z.
    /// </summary>
    private L2DTargetPointTheatre bodyMgr;
    /// <summary>
    /// Its three axes are added to PARAM_ANGLE_X, Y and Z.
    /// </summary>
    private L2DTargetPoint3Theatre faceMgr;

    /// <summary>
    /// A forced sync motion clears these three switches, and they are set again when the main
    /// motion finishes or on Dispose; they gate eye blink, expression and the additive gaze, sway
    /// and body parameters.
    /// </summary>
    private bool useEyeBlink = true;
    private bool useExpression = true;
    private bool useParam = true;

    /// <summary>
    /// The ADX path multiplies the filtered level by this before clamping; the text lip sync path
    /// multiplies lipSyncValue by it directly.
    /// </summary>
    public float lipsyncBias = 0.5f;
    public Color baseColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// Copied into the drag manager's FACE_PARAM_MAX_V every frame; 400/70 is about 5.71.
    /// </summary>
    public float gazeSpeedMax = 400.0f / 70.0f;
    public float gazeSpeedMaxTime = 0.7f;
    public float gazeLengthBias = 0.25f;

    /// <summary>
    /// Amplitude multiplier for the slow sine sway of head and body; at 0 the sway stops but
    /// PARAM_BREATH still oscillates.
    /// </summary>
    public float bressBias = 1.0f;
    /// <summary>
    /// Written to PARAM_CHEEK each frame when it is zero or above; a negative value leaves that
    /// parameter alone.
    /// </summary>
    public float cheekParam = -1.0f;

    /// <summary>
    /// Used only when ADX lip sync is off: the mouth then follows lipSyncValue scaled by
    /// lipsyncBias.
    /// </summary>
    private bool textLipSync;
    /// <summary>
    /// True from StartSyncMotion until the main motion manager reports the motion finished.
    /// </summary>
    private bool m_bIsPlaySyncMotion = false;

    /// <summary>
    /// Scales the 2x2 model space by the parent's width and height and flips Z; Draw places it
    /// between the parent transform and the model matrix.
    /// </summary>
    private Matrix4x4 scale2x2ToPlane;
    /// <summary>
    /// Clip index within motion_group; action groups step it forward and idle groups pick it at
    /// random.
    /// </summary>
    private int motion_no;

    /// <summary>
    /// CalcDrawParam overwrites these from the screen aspect; they start at the 1136 by 640
    /// reference size.
    /// </summary>
    private float _clip_width = 1136.0f;
    private float _clip_height = 640.0f;
    /// <summary>
    /// World position of the screen centre as seen by the camera for this layer; Draw culls against
    /// it.
    /// </summary>
    private Vector3 _cam_pos = Vector3.zero;
    private string motion_group = "idle";
    public string loadModelName = string.Empty;

    public void setTextLipSync(bool _enable)
    {
        textLipSync = _enable;
    }

    public bool isPlaySyncMotion()
    {
        return m_bIsPlaySyncMotion;
    }

    private Dictionary<string, float> partsOpacityList;

    /// <summary>
    /// Stores or replaces one opacity per part. UpdateParam applies every entry each frame after
    /// physics, so these win over motion-driven opacity until Init or Renew clears them.
    /// </summary>
    public void SetPartsOpacityList(string _name, float _opacity)
    {
        if (partsOpacityList.ContainsKey(_name))
        {
            partsOpacityList[_name] = _opacity;
        }
        else
        {
            partsOpacityList.Add(_name, _opacity);
        }
    }

    private class ParamValue
    {
        public PARAM_TYPE type;
        public float val;

        public ParamValue(PARAM_TYPE _type, float _val)
        {
            type = _type;
            val = _val;
        }
    }

    /// <summary>
    /// DEL is only a command for SetParamValueList and is never stored, so UpdateParam meets only
    /// SET, ADD and MUL entries.
    /// </summary>
    public enum PARAM_TYPE
    {
        SET = 0,
        ADD,
        MUL,
        DEL,
    }

    private Dictionary<string, ParamValue> paramValueList;

    /// <summary>
    /// A second call for the same name replaces the first entry, and DEL removes it. Example:
    /// ("PARAM_ANGLE_X", MUL, 0.5) halves the head angle each frame after gaze and sway have been
    /// added.
    /// </summary>
    public void SetParamValueList(string _name, PARAM_TYPE _type, float _val)
    {
        if (_type == PARAM_TYPE.DEL)
        {
            paramValueList.Remove(_name);
        }
        else if (paramValueList.ContainsKey(_name))
        {
            paramValueList[_name] = new ParamValue(_type, _val);
        }
        else
        {
            paramValueList.Add(_name, new ParamValue(_type, _val));
        }
    }

    /// <summary>
    /// Reads &lt;dir&gt;&lt;filename&gt;.json through the CriFs binder, decodes it as UTF-8 and
    /// starts InitModel with the text; on a load error it stops there and the model stays
    /// uninitialized.
    /// </summary>
    public IEnumerator LoadFromStreamingAssets(string dir, string filename)
    {
        if (LAppDefine.DEBUG_LOG) Debug.Log(dir + filename);
        modelHomeDir = dir;

        var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), modelHomeDir + filename + ".json");
        yield return request.WaitForDone(this);
        if (request.error == null)
        {
            var enc = Encoding.GetEncoding("utf-8");
            var data = enc.GetString(request.bytes);
            enc = null;

            request.Dispose();
            request = null;
            StartCoroutine(InitModel(data));
        }
    }

    /// <summary>
    /// For example SetModel("abc") loads drama/abc/model.json, and drama/abc/ becomes the home
    /// directory for every file the settings name.
    /// </summary>
    public void SetModel(string _name)
    {
        loadModelName = _name;
        StartCoroutine(LoadFromStreamingAssets("drama/" + _name + "/", "model"));
    }

    /// <summary>
    /// Loads the assets the settings list one request at a time, yielding while each file loads; a
    /// file that fails is logged and the rest still load. voice and voice_analizer must already
    /// exist from Init.
    /// </summary>
    public IEnumerator InitModel(string modelJson)
    {
        updating = true;
        initialized = false;

        modelSetting = new ModelSettingJson(modelJson);
        if (LAppDefine.DEBUG_LOG) Debug.Log("Start to load model");
        if (modelSetting.GetModelFile() != null)
        {
            {
                var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), modelHomeDir + modelSetting.GetModelFile());
                yield return request.WaitForDone(this);
                if (request.error == null)
                {
                    // saveParam stores the freshly loaded defaults, so the first loadParam in
                    // UpdateParam has values to restore.
                    live2DModel = Live2DModelUnity.loadModel(request.bytes);
                    live2DModel.saveParam();
                }
                else Debug.LogWarning("AdxfileManager::Failed to load - " + modelHomeDir + modelSetting.GetModelFile());
                request.Dispose();
                request = null;
            }

            // The longer canvas side is made to span 2 units, the -1 to 1 range; a 1280 by 720
            // canvas takes the width branch.
            float w = live2DModel.getCanvasWidth();
            float h = live2DModel.getCanvasHeight();

            modelMatrix = new L2DModelMatrix(w, h);

            if (w > h)
            {
                modelMatrix.setWidth(2.0f);
            }
            else
            {
                modelMatrix.setHeight(2.0f);
            }
            modelMatrix.setCenterPosition(0, 0);

            // The model takes the parent's layer before any texture is attached.
            GetLive2DModelUnity().setRenderMode(1);
            GetLive2DModelUnity().setLayer(parent.gameObject.layer);

            //Textures
            int len = modelSetting.GetTextureNum();


            // Texture i in the settings becomes texture slot i on the model, so the settings order
            // must match the model's texture numbering.
            for (int i = 0; i < len; i++)
            {
                string _fname = modelHomeDir + modelSetting.GetTextureFile(i);

                var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), _fname);
                yield return request.WaitForDone(this);

                if (request.error == null)
                {
                    // LoadImage resizes the 0 by 0 texture to the image size; Apply(false, true)
                    // uploads without mipmaps and makes the texture non-readable, dropping the CPU
                    // copy.
                    Texture2D _tex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                    _tex.LoadImage(request.bytes);
                    _tex.anisoLevel = 9;
                    _tex.Apply(false, true);
                    GetLive2DModelUnity().setTexture(i, _tex);

                    _tex = null;
                }
                else Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
                request.Dispose();
                request = null;
            }

            Resources.UnloadUnusedAssets();
        }

        //Expression

        if (modelSetting.GetExpressionNum() != 0)
        {
            // Expressions are keyed by their settings name, which SetExpression and
            // SetRandomExpression look up; a file that fails leaves its name absent.
            int len = modelSetting.GetExpressionNum();
            for (int i = 0; i < len; i++)
            {
                var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), modelHomeDir + modelSetting.GetExpressionFile(i));
                yield return request.WaitForDone(this);

                if (request.error == null) expressions.Add(modelSetting.GetExpressionName(i), L2DExpressionMotion.loadJson(request.bytes));
                else Debug.LogWarning("AdxfileManager::Failed to load - " + modelSetting.GetExpressionFile(i));
                request.Dispose();
                request = null;
            }
        }

        //Physics
        if (modelSetting.GetPhysicsFile() != null)
        {
            var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), modelHomeDir + modelSetting.GetPhysicsFile());
            yield return request.WaitForDone(this);
            // physics and pose stay null when not listed or not loaded, and UpdateParam then skips
            // them.
            if (request.error == null) physics = L2DPhysics.load(request.bytes);
            else Debug.LogWarning("AdxfileManager::Failed to load - " + modelSetting.GetPhysicsFile());
            request.Dispose();
            request = null;
        }

        //Pose
        if (modelSetting.GetPoseFile() != null)
        {
            var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), modelHomeDir + modelSetting.GetPoseFile());
            yield return request.WaitForDone(this);
            if (request.error == null) pose = L2DPose.load(request.bytes);
            else Debug.LogWarning("AdxfileManager::Failed to load - " + modelSetting.GetPoseFile());
            request.Dispose();
            request = null;
        }

        // GetLayout fills the layout field that ResetModelLayout reapplies later; without layout
        // data the model gets height 1.88, centred at x 0 and y -0.4.
        if (modelSetting.GetLayout(layout) == true)
        {
            SetModelLayout(layout);
        }
        else
        {
            Dictionary<string, float> _layout = new Dictionary<string, float>();
            _layout.Add("height", 1.88f);
            _layout.Add("center_x", 0.0f);
            _layout.Add("center_y", -0.4f);
            SetModelLayout(_layout);
        }

        //parameter init
        for (int i = 0; i < modelSetting.GetInitParamNum(); i++)
        {
            string id = modelSetting.GetInitParamID(i);
            float value = modelSetting.GetInitParamValue(i);

            live2DModel.setParamFloat(id, value);
        }

        //eyeBlink init
        eyeBlink = new L2DEyeBlink();

        //adx init
        voice.AttachToAnalyzer(voice_analizer);

        // Only from here on do UpdateParam and Draw touch the model.
        updating = false;
        initialized = true;

        yield break;
    }

    /// <summary>
    /// parent must be set first, because CalcDrawParam and the voice lookup read it. The target
    /// managers are rebuilt and both override lists are emptied.
    /// </summary>
    public void Init()
    {
        dragMgr = new L2DTargetPointTheatre();
        bodyMgr = new L2DTargetPointTheatre();
        faceMgr = new L2DTargetPoint3Theatre();

        voice = parent.gameObject.GetComponent<CriAtomSource>();
        if (voice == null) voice = parent.gameObject.AddComponent<CriAtomSource>();

        if (voice_analizer == null)
        {
            // GetRms(0) in SetLipSyncValueADX reads from this analyzer.
            CriAtomExPlayerOutputAnalyzer.Type[] type = new CriAtomExPlayerOutputAnalyzer.Type[1];
            voice_analizer = new CriAtomExPlayerOutputAnalyzer(type);
        }

        CalcDrawParam();

        if (partsOpacityList == null)
            partsOpacityList = new Dictionary<string, float>();
        else
            partsOpacityList.Clear();

        if (paramValueList == null)
            paramValueList = new Dictionary<string, ParamValue>();
        else
            paramValueList.Clear();
    }

    /// <summary>
    /// Same reset as Init, except a new CriAtomSource is added only when the field is null, so one
    /// already on the parent is not reused.
    /// </summary>
    public void Renew()
    {
        dragMgr = new L2DTargetPointTheatre();
        bodyMgr = new L2DTargetPointTheatre();
        faceMgr = new L2DTargetPoint3Theatre();

        if (voice == null)
        {
            voice = parent.gameObject.AddComponent<CriAtomSource>();
        }

        if (voice_analizer == null)
        {
            CriAtomExPlayerOutputAnalyzer.Type[] type = new CriAtomExPlayerOutputAnalyzer.Type[1];
            voice_analizer = new CriAtomExPlayerOutputAnalyzer(type);
        }

        CalcDrawParam();

        if (partsOpacityList == null)
            partsOpacityList = new Dictionary<string, float>();
        else
            partsOpacityList.Clear();

        if (paramValueList == null)
            paramValueList = new Dictionary<string, ParamValue>();
        else
            paramValueList.Clear();
    }

    /// <summary>
    /// Stops every coroutine on this component, including pending loads and sync motions, releases
    /// each texture slot and then the model, and clears the motion and expression caches so the
    /// next model reloads them. voice ends up null, so Init or Renew must run again before the next
    /// load.
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();

        if (GetLive2DModelUnity() != null)
        {
            for (int i = 0, len = modelSetting.GetTextureNum(); i < len; i++)
                GetLive2DModelUnity().releaseModelTextureNo(i);
            GetLive2DModelUnity().releaseModel();
        }
        live2DModel = null;

        loadModelName = string.Empty;

        modelSetting = null;
        motions.Clear();
        expressions.Clear();

        if (voice != null)
        {
            if (voice.status != CriAtomSource.Status.Error)
                voice.Stop();
            voice_analizer = null;
            GameObject.Destroy(voice);
            voice = null;
        }

        m_bIsPlaySyncMotion = false;

        useEyeBlink = true;
        useExpression = true;
        useParam = true;
    }

    /// <summary>
    /// Card cut mode only fades the texture. Otherwise this advances the gaze targets, chains the
    /// next motion when the main one ends, layers parameters in a fixed order, then applies the
    /// fade to parts and base colour; drawing happens in Draw.
    /// </summary>
    public void UpdateParam()
    {
        if (m_bUseCardCut)
        {
            float _val = 0;
            // With fadeTimeSpd 10, fadeTime reaches 1 after 0.1 seconds of frames, so the card
            // alpha ramps fully in about a tenth of a second and then holds.
            if (fadeType == FADETYPE._IN)
            {
                fadeTime += Time.deltaTime * fadeTimeSpd;

                if (fadeTime >= 1)
                {
                    fadeTime = 1;
                    _val = 1;
                }
                else
                {
                    _val = Mathf.Lerp(0, 1, fadeTime);
                }
            }
            else if (fadeType == FADETYPE._OUT)
            {
                fadeTime += Time.deltaTime * fadeTimeSpd;

                if (fadeTime >= 1)
                {
                    fadeTime = 1;
                    _val = 0;
                }
                else
                {
                    _val = Mathf.Lerp(1, 0, fadeTime);
                }
            }
            else
            {
                _val = 1;
            }
            
            m_cardCutTex.color = new Color(baseColor.r, baseColor.g, baseColor.b, baseColor.a * _val);

            return;
        }

        if (!isInitialized() || isUpdating())
        {
            return;
        }

        if (live2DModel == null)
        {
            if (LAppDefine.DEBUG_LOG) Debug.Log("Can not update there is no model data");
            return;
        }

        if (!Application.isPlaying) {
            live2DModel.update();
            return;
        }

        // Copied every frame, so changes to the public gaze fields take effect at once.
        dragMgr.TIME_TO_MAX_SPEED = gazeSpeedMaxTime;
        dragMgr.FACE_PARAM_MAX_V = gazeSpeedMax;

        dragMgr.update();
        setDrag(dragMgr.getX(), dragMgr.getY());
        bodyMgr.update();
        faceMgr.update();

        // t is seconds since startTimeMSec and t2 is t times 2π, so sin(t2 / 12.5345) repeats
        // every 12.5345 seconds.
        long timeMSec = UtSystem.getUserTimeMSec() - startTimeMSec;
        double t = (timeMSec / 1000.0);
        double t2 = t * 2 * 3.1415926535897932384626433832795;

        // A finished sync motion hands control back to blink, expression and additive parameters
        // before NextMotionGroup picks the next clip.
        if (mainMotionManager.isFinished())
        {
            if (m_bIsPlaySyncMotion)
            {
                m_bIsPlaySyncMotion = false;
                useEyeBlink = true;
                useExpression = true;
                useParam = true;
            }
            NextMotionGroup();
        }

        // loadParam restores the values saved last frame, motion and blink are applied, and
        // saveParam stores that base. The expression and every additive term after it are rebuilt
        // each frame on that base instead of piling up across frames.
        live2DModel.loadParam();
        mainMotionManager.updateParam(live2DModel);
        if (useEyeBlink) eyeBlink.updateParam(live2DModel);

        live2DModel.saveParam();

        if (expressionManager != null && useExpression)
            expressionManager.updateParam(live2DModel);

        if (useParam)
        {
            // A drag of 0.5 adds 15 to PARAM_ANGLE_X and 0.5 to PARAM_EYE_BALL_X; the body angle
            // takes the raw drag at weight 10.
            live2DModel.addToParamFloat("PARAM_ANGLE_X", (float)(dragX) * 30, 1);
            live2DModel.addToParamFloat("PARAM_ANGLE_Y", (float)(dragY) * 30, 1);
            live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", (float)(dragX), 10);
            live2DModel.addToParamFloat("PARAM_EYE_BALL_X", (float)(dragX) * 1, 1);
            live2DModel.addToParamFloat("PARAM_EYE_BALL_Y", (float)(dragY) * 1, 1);

            // Four sines with periods of about 6.5 to 30.5 seconds, scaled by bressBias, are added
            // at weight 0.5, and PARAM_BREATH swings between 0 and 1 every 3.2345 seconds.
            live2DModel.addToParamFloat("PARAM_ANGLE_X", (float)(bressBias * 15 * System.Math.Sin(t2 / 12.5345)), 0.5f);
            live2DModel.addToParamFloat("PARAM_ANGLE_Y", (float)(bressBias * 8 * System.Math.Sin(t2 / 6.5345)), 0.5f);
            live2DModel.addToParamFloat("PARAM_ANGLE_Z", (float)(bressBias * 10 * System.Math.Sin(t2 / 10.5345)), 0.5f);
            live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", (float)(bressBias * 4 * System.Math.Sin(t2 / 30.5345)), 0.5f);
            live2DModel.setParamFloat("PARAM_BREATH", (float)(0.5 + 0.5 * System.Math.Sin(t2 / 3.2345)), 1);

            live2DModel.addToParamFloat("PARAM_ANGLE_Y", (float)(10 * accelX), 1);
            live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", (float)(10 * accelX), 1);
            
            // Explicit body and face angles stack on top of gaze and sway.
            live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", bodyMgr.getX(), 1f);
            live2DModel.addToParamFloat("PARAM_BODY_ANGLE_Z", bodyMgr.getY(), 1f);
           
            live2DModel.addToParamFloat("PARAM_ANGLE_X", faceMgr.getX(), 1f);
            live2DModel.addToParamFloat("PARAM_ANGLE_Y", faceMgr.getY(), 1f);
            live2DModel.addToParamFloat("PARAM_ANGLE_Z", faceMgr.getZ(), 1f);

            if (cheekParam >= 0)
                live2DModel.setParamFloat("PARAM_CHEEK", cheekParam);
        }

        // Physics runs after every angle term, so it reads this frame's head and body values.
        if (physics != null)
        {
            physics.updateParam(live2DModel);
        }

        //Lip Sync with ADX
        if (lipSync)
        {
            // ADX lip sync takes precedence over text lip sync; either one sets the mouth after
            // motion and physics, overriding their value.
            SetLipSyncValueADX();
            live2DModel.setParamFloat("PARAM_MOUTH_OPEN_Y", lipSyncValue, 1);
        }
        else if (textLipSync)
        {
            live2DModel.setParamFloat("PARAM_MOUTH_OPEN_Y", lipSyncValue * lipsyncBias, 1);
        }

        // Each part's opacity is mirrored into a VISIBLE:<part> parameter, 1 when above 0 and
        // otherwise 0; for example an opacity of 0.3 gives 1.
        foreach (KeyValuePair<string, float> n in partsOpacityList)
        {
            live2DModel.setPartsOpacity(n.Key, n.Value);
            if (n.Value > 0)
            {
                live2DModel.setParamFloat("VISIBLE:" + n.Key, 1);
            }
            else
            {
                live2DModel.setParamFloat("VISIBLE:" + n.Key, 0);
            }
        }

        //パラメータ調整用
        foreach (KeyValuePair<string, ParamValue> n in paramValueList)
        {
            // SET overwrites, ADD adds and MUL multiplies. These run after lip sync, so an
            // override on PARAM_MOUTH_OPEN_Y wins.
            switch (n.Value.type)
            {
                case PARAM_TYPE.SET:
                    live2DModel.setParamFloat(n.Key, n.Value.val);
                    break;
                case PARAM_TYPE.ADD:
                    live2DModel.addToParamFloat(n.Key, n.Value.val);
                    break;
                case PARAM_TYPE.MUL:
                    live2DModel.multParamFloat(n.Key, n.Value.val);
                    break;
                default:
                    live2DModel.setParamFloat(n.Key, n.Value.val);
                    break;
            }
        }

        if (pose != null) pose.updateParam(live2DModel);

        //フェードアウト調整
        float a;
        // a drives base alpha, e the eye and mouth parts, m the eye balls, and fade the colour
        // brightness. Lerp clamps its t, so at fadeTime 0.2 a fade-in already has a = 1, m = 0.6,
        // e = 0.2 and fade = 0.6.
        float e;
        float m;
        float fade;
        if (fadeType == FADETYPE._IN)
        {
            fadeTime += Time.deltaTime * fadeTimeSpd;

            if (fadeTime >= 1)
            {
                fadeTime = 1;
                a = 1;
                e = 1;
                m = 1;
                fade = 1;
            }
            else
            {
                a = Mathf.Lerp(0, 1, fadeTime * 5);
                e = Mathf.Lerp(0, 1, fadeTime);
                m = Mathf.Lerp(0, 1, fadeTime * 3);
                fade = Mathf.Lerp(0.5f, 1.0f, fadeTime);
            }
        }
        else if (fadeType == FADETYPE._OUT)
        {
            // In a fade-out, base alpha falls linearly while the eyes are gone by fadeTime 0.2 and
            // the eye balls by 1/3; at the end brightness is 0.3 and Draw stops drawing.
            fadeTime += Time.deltaTime * fadeTimeSpd;

            if (fadeTime >= 1)
            {
                fadeTime = 1;
                a = 0;
                e = 0;
                m = 0;
                fade = 0.3f;
            }
            else
            {
                a = Mathf.Lerp(1, 0, fadeTime);
                e = Mathf.Lerp(1, 0, fadeTime * 5);
                m = Mathf.Lerp(1, 0, fadeTime * 3);
                fade = Mathf.Lerp(1, 0.5f, fadeTime);
            }
        }
        else
        {
            a = 1;
            e = 1;
            m = 1;
            fade = 1;
        }
        live2DModel.setPartsOpacity("PARTS_01_EYE_001", e);
        live2DModel.setPartsOpacity("PARTS_01_EYE_BALL_001", m);
        live2DModel.setPartsOpacity("PARTS_01_MOUTH_001", e);
        // setBaseColor takes alpha first, then red, green and blue.
        live2DModel.getDrawParam().setBaseColor(baseColor.a * a, baseColor.r * fade, baseColor.g * fade, baseColor.b * fade);
    }

    /// <summary>
    /// Example: a 2048 by 1536 screen gives 1536*1136/(2048*640) ≈ 1.33, so the clip height becomes
    /// about 852 while the width stays 1136. At 1136 by 640, or on any wider screen, the ratio is
    /// at most 1 and the reference size is kept.
    /// </summary>
    private void CalcDrawParam()
    {
        float _height = 640.0f;
        float _width = 1136.0f;
        float screen_aspect = (Screen.height * _width) / (float)(Screen.width * _height);

        if (screen_aspect > 1.0f)//端末が横よりも縦に長い
        {
            _clip_height = _height * screen_aspect;
            _clip_width = _width;
        }
        else
        {
            _clip_height = _height;
            _clip_width = _width;
        }

        scale2x2ToPlane = Matrix4x4.identity;
        scale2x2ToPlane.SetTRS(Vector3.zero,
                          Quaternion.identity,
                          new Vector3(parent.width, parent.height, -1));


        //設計時と端末でのアスペクト比分の差を計算
        Camera _cam = NGUITools.FindCameraForLayer(gameObject.layer);
        // A camera must exist on this object's layer; Draw compares the model position with this
        // world point.
        _cam_pos = _cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
    }

    /// <summary>
    /// Draws only when the model is loaded, card cut mode is off and no fade-out has finished, and
    /// only when the model is roughly inside the camera area.
    /// </summary>
    public void Draw()
    {
        if (!initialized)
        {
            return;
        }

        if (m_bUseCardCut)
        {
            return;
        }

        if (fadeType == FADETYPE._OUT && fadeTime >= 1)
        {
            return;
        }

        // Final matrix is the parent's local-to-world, then the plane scale, then the model matrix
        // copied through the flat 0 to 15 indexer.
        Matrix4x4 _local2World = parent.transform.localToWorldMatrix;

        Matrix4x4 _moivMatrix = Matrix4x4.identity;
        float[] _mArray = modelMatrix.getArray();
        int _ii;
        for (_ii = 0; _ii < 16; _ii++)
        {
            _moivMatrix[_ii] = _mArray[_ii];
        }

        Matrix4x4 _mat = _local2World * scale2x2ToPlane * _moivMatrix;

        // _min is the canvas centre in world space, and _max is the offset from it to the point at
        // 1.25 times the canvas size. The model counts as visible when the centre lies within that
        // offset plus 1 world unit of the camera centre on both axes.
        Vector3 _min = _mat.MultiplyPoint(new Vector3(live2DModel.getCanvasWidth() * 0.5f,
            live2DModel.getCanvasHeight() * 0.5f, 0.0f));
        Vector3 _max = _mat.MultiplyPoint(new Vector3(live2DModel.getCanvasWidth() * 1.25f,
            live2DModel.getCanvasHeight() * 1.25f, 0.0f)) - _min;

        bool _inCameraArea =
            (Mathf.Abs(_min.x - _cam_pos.x) < (Mathf.Abs(_max.x) + 1)
            && Mathf.Abs(_min.y - _cam_pos.y) < (Mathf.Abs(_max.y) + 1));

        if (_inCameraArea)
        {
            live2DModel.update();
            GetLive2DModelUnity().setMatrix(_mat);
            live2DModel.draw();
        }
    }

    /// <summary>
    /// Picks a clip index from 0 to max minus 1 and starts it at the given priority.
    /// </summary>
    public void StartRandomMotion(String name, int priority)
    {
        int max = modelSetting.GetMotionNum(name);
        int no = (int)(rand.NextDouble() * max);
        StartCoroutine(StartMotion(name, no, priority, false));
    }

    /// <summary>
    /// Sets the cue, plays it and pauses it at once; StartMotion then waits until the source
    /// reports Playing, starts the motion and unpauses, so sound and motion begin on the same
    /// frame. With force, lip sync, blink, expression and additive parameters stay off until the
    /// motion finishes.
    /// </summary>
    public void StartSyncMotion(String name, string _sheet, string _name, float _vol = 1.0f, bool force = true)
    {
        m_bIsPlaySyncMotion = true;
        if (force)
        {
            setLipSync(false);
            useEyeBlink = false;
            useExpression = false;
            useParam = false;
        }
        SetVoice(_sheet, _name, _vol);
        voice.Play();
        voice.Pause(true);
        StartCoroutine(StartMotion(name, 0, 3, true));
    }

    /// <summary>
    /// Names containing "idle" start a random clip, names containing "action" start clip 0, and any
    /// other name falls back to group "idle", clip 0. Each starts at force priority, which skips
    /// the reservation check.
    /// </summary>
    public void StartMotionGroup(string name)
    {
        if (name.IndexOf("idle") >= 0)
        {
            motion_group = name;
            int max = modelSetting.GetMotionNum(name);
            motion_no = (int)(rand.NextDouble() * max);
            StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_FORCE));
        }
        else if(name.IndexOf("action") >= 0)
        {
            motion_group = name;
            motion_no = 0;
            StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_FORCE));
        }
        else
        {
            motion_group = "idle";
            motion_no = 0;
            StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_FORCE));
        }
    }

    /// <summary>
    /// Idle groups pick a new random clip. An action group advances and then repeats its last clip:
    /// with 3 clips motion_no goes 0, 1, 2, 2, 2. An action group with fewer than two clips returns
    /// to "idle".
    /// </summary>
    public void NextMotionGroup()
    {
        if(motion_group.IndexOf("idle") >= 0)
        {
            int max = modelSetting.GetMotionNum(motion_group);
            motion_no = (int)(rand.NextDouble() * max);
            StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_IDLE));
        }
        else if (motion_group.IndexOf("action") >= 0)
        {
            int max = modelSetting.GetMotionNum(motion_group);

            if (max > 1)
            {
                motion_no++;
                if (motion_no >= max)
                    motion_no = max - 1;
                StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_IDLE));
            }
            else
            {
                motion_group = "idle";
                motion_no = 0;
                StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_IDLE));
            }
        }
        else
        {
            motion_group = "idle";
            motion_no = 0;
            StartCoroutine(StartMotion(motion_group, motion_no, (int)PRIORITY.PRIORITY_IDLE));
        }
    }

    /// <summary>
    /// Reserves the motion manager (force skips the check), loads and caches the clip under
    /// "group_no", applies fade times from the settings and starts it; for a sync voice it first
    /// waits for playback. Each failure after the reservation sets the reserve priority back to 0,
    /// so later motions are not blocked.
    /// </summary>
    public IEnumerator StartMotion(String group, int no, int priority, bool syncvoice = false)
    {
        string motionName = modelSetting.GetMotionFile(group, no);
        if (motionName == null || motionName.Equals(string.Empty))
        {
            yield break;
        }

        if (priority == (int)L2DBaseModel.PRIORITY.PRIORITY_FORCE)
        {
            mainMotionManager.setReservePriority(priority);
        }
        else if (!mainMotionManager.reserveMotion(priority))
        {
            if (LAppDefine.DEBUG_LOG) Debug.Log("Do not play because book already playing, or playing a motion already." + motionName);
            yield break;
        }

        AMotion motion = null;
        string name = group + "_" + no;
        if (motions.ContainsKey(name))
        {
            motion = motions[name];
        }

        if (motion == null)
        {
            var request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), modelHomeDir + motionName);
            yield return request.WaitForDone(this);
            if (request.error == null)
            {
                // The cache is checked again because another StartMotion coroutine may have stored
                // the same clip while this one waited on the file.
                if (!motions.ContainsKey(name))
                {
                    motion = Live2DMotion.loadMotion(request.bytes);
                    motions.Add(name, motion);
                }
                else
                {
                    motion = motions[name];
                }
            }
            else Debug.LogWarning("AdxfileManager::Failed to load - " + motionName);
            request.Dispose();
            request = null;
        }

        if (motion == null)
        {

            Debug.Log("Failed to read the motion." + motionName);
            mainMotionManager.setReservePriority(0);
            yield break;
        }

        motion.setFadeIn(modelSetting.GetMotionFadeIn(group, no));
        motion.setFadeOut(modelSetting.GetMotionFadeOut(group, no));
        if (!syncvoice)
        {
            mainMotionManager.startMotionPrio(motion, priority);
        }
        else
        {
            // Polls once per frame; the Error status cancels the reservation and gives up.
            while (voice.status != CriAtomSource.Status.Playing)
            {
                if (voice.status == CriAtomSource.Status.Error)
                {
                    mainMotionManager.setReservePriority(0);
                    yield break;
                }
                yield return null;
            }
            mainMotionManager.startMotionPrio(motion, priority);
            voice.Pause(false);
        }
        yield break;
    }

    /// <summary>
    /// Unknown names are ignored; the expression runs on expressionManager, which UpdateParam
    /// applies after saveParam.
    /// </summary>
    public void SetExpression(String name)
    {
        if (!expressions.ContainsKey(name)) return;

        if (LAppDefine.DEBUG_LOG) Debug.Log("Setting expression : " + name);
        AMotion motion = expressions[name];
        expressionManager.startMotion(motion, false);
    }

    /// <summary>
    /// Picks a key by its position in the dictionary's key order and returns that position; at
    /// least one expression must be loaded for keys[no] to exist.
    /// </summary>
    public int SetRandomExpression()
    {
        int no = (int)(rand.NextDouble() * expressions.Count);
        string[] keys = new string[expressions.Count];
        expressions.Keys.CopyTo(keys, 0);
        SetExpression(keys[no]);
        return no;
    }

    /// <summary>
    /// Only sets the cue; PlayVoice or StartSyncMotion starts it.
    /// </summary>
    public void SetVoice(string _sheet, string _name, float _vol = 1.0f)
    {
        voice.cueSheet = _sheet;
        voice.cueName = _name;
        voice.volume = _vol;
    }

    public void PlayVoice()
    {
        voice.Play();
    }

    public void StopVoice()
    {
        voice.Stop();
    }

    /// <summary>
    /// Prep counts as playing, so a cue that has started but is not yet sounding reports busy.
    /// </summary>
    public bool isVoicePlaying()
    {
        return voice.status == CriAtomSource.Status.Playing || voice.status == CriAtomSource.Status.Prep;
    }

    /// <summary>
    /// The last three analyzer levels and the last three filter outputs, newest first, kept across
    /// frames for the lip sync filter.
    /// </summary>
    private float _rms = 0;
    private float _rms1 = 0;
    private float _rms2 = 0;

    private float _lipout = 0;
    private float _lipout1 = 0;
    private float _lipout2 = 0;

    /// <summary>
    /// Set to 0.5 whenever the mouth opens and drained by elapsed time; while above 0 it slows the
    /// closing right after a peak.
    /// </summary>
    private float _open = 0;

    private void SetLipSyncValueADX()
    {
        float _speedRate;
        // On slow frames older terms are damped: at 0.2 s per frame _speedRate is 0.5, halving
        // every history term.
        if (Time.deltaTime > 0.1f) _speedRate = 0.1f / Time.deltaTime;
        else _speedRate = 1;

        float _raw;
        if (voice.status == CriAtomSource.Status.Playing)
        {
            // Levels below 0.06 count as silence, and the rest is tripled and clamped; an RMS of
            // 0.2 gives 0.42, and 0.4 or more gives 1.
            _raw = (voice_analizer.GetRms(0) - 0.06f) * 3.0f;
            if (_raw < 0) _raw = 0;
            if (_raw > 1) _raw = 1;
        }
        else
        {
            _raw = 0;
        }

        _rms2 = _rms1;
        _rms1 = _rms;
        _rms = _raw;

        float _val;
        // With _speedRate 1, a steady input of 0.5 settles where y = 1.0 - 0.3y, about 0.77 before
        // bias, or 0.38 with lipsyncBias 0.5.
        _val = _rms * 1.2f + _rms1 * 0.6f * _speedRate + _rms2 * 0.2f * _speedRate 
            - _lipout1 * 0.2f * _speedRate - _lipout2 * 0.1f * _speedRate;

        // The output is stored before the bias is applied, so lipsyncBias does not feed back into
        // the filter.
        _lipout2 =_lipout1;
        _lipout1 =_lipout;
        _lipout =_val;

        _val *= lipsyncBias;
        if (_val < 0) _val = 0;
        if (_val > 1) _val = 1;

        // Opening uses t = deltaTime * 100, which reaches the target within one frame of 0.01 s or
        // longer. Closing uses t = deltaTime / (0.02 + 0.07 * _open): at 1/60 s that is about 0.3
        // just after a peak and about 0.83 once _open is 0.
        if (_val >= lipSyncValue)
        {
            _open = 0.5f;
            _val = Mathf.Lerp(lipSyncValue, _val, Time.deltaTime * 100f);
        }
        else
        {
            _open -= Time.deltaTime;
            if (_open < 0) _open = 0;
            _val = Mathf.Lerp(lipSyncValue, _val, Time.deltaTime * (1.0f / (0.02f + 0.07f * _open)));
        }

        setLipSyncValue(_val);
    }

    public void SetLookAtScreen()
    {
        dragMgr.Set(0, 0);
    }

    /// <summary>
    /// The point is offset from the screen centre and the parent's position, scaled by model width,
    /// and passed through atan, so targets stay within ±3. When x * mag equals half the screen
    /// width times gazeLengthBias, atan2 gives π/4 and the target is 1.5.
    /// </summary>
    public void SetLookAtScreen(float _x, float _y)
    {
        if (!initialized) return;

        _x -= Screen.width * 0.5f;
        _y -= Screen.height * 0.5f;

        _x -= parent.transform.localPosition.x;
        _y -= parent.transform.localPosition.y;

        float mag = modelMatrix.getScaleX() * parent.width;
        _x = Mathf.Atan2(_x * mag, Screen.width * 0.5f * gazeLengthBias) * (6.0f / Mathf.PI);
        _y = Mathf.Atan2(_y * mag, Screen.height * 0.5f * gazeLengthBias) * (6.0f / Mathf.PI);
        dragMgr.Set(_x, _y);
    }

    /// <summary>
    /// Same mapping as SetLookAtScreen, for a point already measured from the view centre, so only
    /// the parent offset is removed.
    /// </summary>
    public void SetLookAtView(float _x, float _y)
    {
        _x -= parent.transform.localPosition.x;
        _y -= parent.transform.localPosition.y;

        float mag = modelMatrix.getScaleX() * parent.width;
        _x = Mathf.Atan2(_x * mag, Screen.width * 0.5f * gazeLengthBias) * (6.0f / Mathf.PI);
        _y = Mathf.Atan2(_y * mag, Screen.height * 0.5f * gazeLengthBias) * (6.0f / Mathf.PI);
        dragMgr.Set(_x, _y);
    }

    /// <summary>
    /// While useParam is on, UpdateParam adds the smoothed target to the head angles each frame.
    /// </summary>
    public void SetFaceAngle(float _x = 0, float _y = 0, float _z = 0)
    {
        faceMgr.Set(_x, _y, _z);
    }

    /// <summary>
    /// While useParam is on, UpdateParam adds the smoothed target to the body angles each frame.
    /// </summary>
    public void SetBodyAngle(float _x = 0, float _y = 0)
    {
        bodyMgr.Set(_x, _y);
    }

    private static float fadeTimeSpd = 10.0f;
    private enum FADETYPE
    {
        _NONE = 0,
        _IN = 1,
        _OUT = 2,
    };
    private FADETYPE fadeType;
    private float fadeTime;
    /// <summary>
    /// Restarts the fade clock; in card cut mode the texture starts transparent so the fade-in
    /// begins from nothing.
    /// </summary>
    public void SetFadeIn()
    {
        fadeType = FADETYPE._IN;
        fadeTime = 0;

        if (m_bUseCardCut)
        {
            float _a = 0;
            m_cardCutTex.color = new Color(baseColor.r, baseColor.g, baseColor.b, baseColor.a * _a);
        }
    }

    /// <summary>
    /// In card cut mode the texture starts fully opaque, so the fade-out begins from full alpha.
    /// </summary>
    public void SetFadeOut()
    {
        fadeType = FADETYPE._OUT;
        fadeTime = 0;

        if (m_bUseCardCut)
        {
            float _a = 1;
            m_cardCutTex.color = new Color(baseColor.r, baseColor.g, baseColor.b, baseColor.a * _a);
        }
    }

    public void SetFadeNone()
    {
        fadeType = FADETYPE._NONE;
        fadeTime = 0;

        if (m_bUseCardCut)
        {
            float _a = 1;
            m_cardCutTex.color = new Color(baseColor.r, baseColor.g, baseColor.b, baseColor.a * _a);
        }
    }

    /// <summary>
    /// Once SetCardCut runs, UpdateParam only fades m_cardCutTex and Draw skips the model.
    /// </summary>
    public GameObject m_cardCutObject;
    private bool m_bUseCardCut = false;
    private TextureAssetCallBack m_cardCutTexCb;
    private UITexture m_cardCutTex;
    /// <summary>
    /// Shows the parent's child named "CardCut" with a texture loaded from _filename, and rebuilds
    /// the model matrix from the texture size with height 1, flipped Z scale and centre at the
    /// origin.
    /// </summary>
    public void SetCardCut(string _filename)
    {
        m_bUseCardCut = true;

        m_cardCutObject = parent.gameObject.transform.FindChild("CardCut").gameObject;

        m_cardCutObject.SetActive(true);

        m_cardCutTex = m_cardCutObject.GetSafeComponent<UITexture>();

        m_cardCutTexCb = new TextureAssetCallBack(ref m_cardCutTex, _filename);

        modelMatrix = new L2DModelMatrix(m_cardCutTex.width, m_cardCutTex.height);
        modelMatrix.setHeight(1f);
        modelMatrix.multScale(1f, 1f, -1f);
        modelMatrix.setCenterPosition(0, 0);
    }

    Dictionary<string, float> layout = new Dictionary<string, float>();
    /// <summary>
    /// Applies only the keys present, size before position; keys missing from the dictionary leave
    /// the matrix unchanged.
    /// </summary>
    public void SetModelLayout(Dictionary<string, float> _layout)
    {
        if (_layout.ContainsKey("width"))
        {
            modelMatrix.setWidth(_layout["width"]);
        }
        if( _layout.ContainsKey("height") )
        {
            modelMatrix.setHeight(_layout["height"]);
        }

        if( _layout.ContainsKey("x") )
        {
            modelMatrix.setX(_layout["x"]);
        }
        if( _layout.ContainsKey("y") )
        {
            modelMatrix.setY(_layout["y"]);
        }
        if( _layout.ContainsKey("center_x") )
        {
            modelMatrix.centerX(_layout["center_x"]);
        }
        if( _layout.ContainsKey("center_y") )
        {
            modelMatrix.centerY(_layout["center_y"]);
        }
        if( _layout.ContainsKey("top") )
        {
            modelMatrix.top(_layout["top"]);
        }
        if( _layout.ContainsKey("bottom") )
        {
            modelMatrix.bottom(_layout["bottom"]);
        }
        if( _layout.ContainsKey("left") )
        {
            modelMatrix.left(_layout["left"]);
        }
        if( _layout.ContainsKey("right") )
        {
            modelMatrix.right(_layout["right"]);
        }
    }

    /// <summary>
    /// Reapplies the layout read by GetLayout in InitModel onto whatever model matrix is current.
    /// </summary>
    public void ResetModelLayout()
    {
        if( layout != null )
        {
            SetModelLayout(layout);
        }
    }

    /// <summary>
    /// Returns null when no model is loaded or the model is not the Unity type.
    /// </summary>
    public Live2DModelUnity GetLive2DModelUnity()
    {
        return live2DModel as Live2DModelUnity;
    }

}
