using System;
using UnityEngine;
using live2d;
// Provides interface functions for handling the display and speech class.

[ExecuteInEditMode]
public class LAppModelTheatreBase :  MonoBehaviour
{
	public string modelname;						//Name of model to load.

	private LAppModelTheatre model;				// Refers to the Live2D model being handled.
	private bool m_bIsRenew; 					// True when reset model.
	public float height = 640f;					// Height of the rendered texture.
	public float width = 640f;					// Width of the rendered texture.

    /// <summary>
    /// Each entry pairs by index with voiceAssetNameList, so reordering either list changes which
    /// voice goes with which expression.
    /// </summary>
    private string[] randomExpressionList = new string[] { "normal", "egao", "hagan", "ikari", "kanasimi", "konwaku", "naki", "odoroki", "maji" };
    private int[] voiceAssetNameList = new int[] { 409, 401, 405, 402, 403, 408, 407, 404, 406, 409, 409};
    private System.Random rand = new System.Random();

    private string[] profVoiceAssetNameList = new string[] { "pr_001", "pr_002", "pr_003", "pr_004", "pr_005", "pr_006", "pr_007"};

	void Awake()
	{
	}


	// Use this for initialization
	void OnEnable()
	{
		// When the GameObject instance, reads the file starts from loading images and models.
		if (modelname != String.Empty) {
			SetModel (modelname);
		}
    }


//---------------//
//External Access//
//---------------//

	// Load the model from the file name.
	public void SetModel (string _name)
	{
		// Save the name of the model.
		modelname = _name;
		
		// Free the related objects, including the currently loaded model.
		ModelDispose ();
		
		// Create a new model component.
		model = base.gameObject.AddComponent<LAppModelTheatre> ();
		model.parent = this;

		// If you are currently running the application, and Reset the model to call an additional process of this
		if (!m_bIsRenew) {
				model.Init ();
		} else {
			model.Renew();
		}
		
		// With an empty name the new component stays initialized, but no model is loaded.
		if (modelname == String.Empty) {
			return;
		}
		
		model.SetModel (modelname);
	}	

	// Load the model from the file name.
	public void SetCardCut (string _name)
	{
		// Free the related objects, including the currently loaded model.
		ModelDispose ();
		
		// Create a new model component.
		model = base.gameObject.AddComponent<LAppModelTheatre> ();
		model.parent = this;

		
		// If you are currently running the application, and Reset the model to call an additional process of this
		if (!m_bIsRenew) {
				model.Init ();
		} else {
			model.Renew();
		}
		
		if (_name == String.Empty) {
			return;
		}
		
		model.SetCardCut (_name);
	}	

	public bool isSetModel(string _name)
	{
		if (model != null &&
			String.Compare(model.loadModelName, _name, true) == 0) {
				return true;		
		} else {
				return false;
		}
	}

	// Check the initialization in the model.
	public bool isInitialized ()
	{
		return model != null && model.isInitialized();
	}

	// LRendering of the model.
	void OnRenderObject()
	{
		if (model == null) {
			return;			
		}
	
		if (model.GetLive2DModelUnity() == null) {
			return;
		}
		
			// If rendering mode, draw if this.
		if (model.GetLive2DModelUnity().getRenderMode() == 0) {
			model.Draw ();			
		}
	}

	// Update of the model.
	// Renovation of the Live2D model, drawing operations are executed.
	void Update()
	{
		if (model == null) {
			return;			
		}		

		// Parameters are updated before the mode 1 draw below, so that frame shows current values.
		model.UpdateParam();
		
		if (model.GetLive2DModelUnity() == null) {
			return;
		}

		// If not in rendering mode, drawing is performed in this timing.
		if (model.GetLive2DModelUnity().getRenderMode() == 1) {
			model.Draw ();	
		}
	}

	// For processing when being removed from the scene.
	void OnDestroy()
	{
		// To release the associated objects, including data PSB.
		ModelDispose ();
		
	}

	// Free the related objects, including a single model.
	public void ModelDispose ()
	{
		if (model == null) {
			return;

		}

		// Discard the related model.
		model.Dispose();

		UnityEngine.Object.Destroy(model);
		// Clearing the field makes Update, OnRenderObject and the tap handlers return early.
		model = null;

		// When setting a new model, reuse the script.
		m_bIsRenew = true;
	}
	
	public void OnClickNGUI() {
        if (model == null) {
            return;
        }

        if (!model.isInitialized())
        {
            return;
        }

        // Taps are ignored while a voice or a sync motion plays, so the running line keeps its
        // expression and lip sync.
        if (model.isVoicePlaying())
        {
            return;
        }

        if (model.isPlaySyncMotion())
        {
            return;
        }

        // NextDouble is below 1, so randID stays in 0 to 8; 0.5 * 9 = 4.5 gives index 4,
        // "kanasimi", with voice 403.
        int randID = (int)(rand.NextDouble() * randomExpressionList.Length);

        model.SetExpression(randomExpressionList[randID]);
        int charaId = StorySceneView.GetCharaID(modelname);
        string cuesheet = AdxSoundManager.CueSheetName[1];
        string cuename = AdxSoundManager.GetVoiceCueName(charaId, voiceAssetNameList[randID], "sv_");
        SetVoice(cuesheet, cuename, 0.5f, 1f);
}

	public void PlayProfAnimation()
	{
        if (model == null)
        {
            return;
        }

        if (!model.isInitialized())
        {
            return;
        }

        if (model.isPlaySyncMotion())
        {
            return;
        }

        int charaId = StorySceneView.GetCharaID(modelname);

        string cueSheetName = "DramaVoice000";
        // charaId is used 1-based here, so id 1 picks "pr_001"; ids outside 1 to 7 do not map to
        // an entry.
        string cueName = profVoiceAssetNameList[charaId - 1];

        // The cue sheet is added only on the first call; later calls reuse the registered one.
        if (CriAtom.GetCueSheet(cueSheetName) == null) {
            CriAtom.AddCueSheet(cueSheetName, "drama/voice/" + cueSheetName + ".acb", "drama/voice/" + cueSheetName + ".awb", AdxFileManager.GetInstance(true).GetBinder());
        }

        // Stop the tap voice first so it does not overlap the profile voice of the sync motion.
        if (model.isVoicePlaying()) { 
            this.model.StopVoice();
        }

        model.SetExpression("normal");
        model.StartSyncMotion("charasel_a", cueSheetName, cueName, 1f, true);
	}

	public void StopProfAnimation()
	{
        if (model == null)
        {
            return;
        }

        if (!model.isInitialized())
        {
            return;
        }
    }

    public bool CanPlayProfAnimation() {
        if (model == null) {
            return false;
        }

        if (!model.isInitialized()) {
            return false;
        }

        if (model.isPlaySyncMotion()) {
            return false;
        }

        return true;
    }

    public void SetVoice(string _sheet, string _name, float _lipbias = 0.5f, float _vol = 1f) {
        if (!model.isInitialized()) {
            return;
        }

        model.SetVoice(_sheet, _name, _vol);


        // A negative bias turns lip sync off; otherwise the mouth value starts at 0 before
        // playback.
        if (_lipbias >= 0f)
        {
            model.lipsyncBias = _lipbias;
            model.setLipSync(true);
            model.setLipSyncValue(0f);
        }
        else {
            model.setLipSync(false);
        }

        model.PlayVoice();
    }

    public LAppModelTheatre GetModel() {
        return model;
    }
}
