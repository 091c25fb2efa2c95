/*
 * Runs a named sequence of actions on this GameObject, one at a time. Begin collects, in list
 * order, every action object whose name equals the key and starts the first. ExecAction clones the
 * position, scale, alpha and rotation tweens and the ExtraAction found on that action object onto
 * this GameObject and plays them. OnActionFinish, called from outside, destroys those clones and
 * starts the next action; after the last one it disables the component and sends
 * OnTweenListActionFinish.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActionObject {
    public string name;
    public GameObject action;
}

public class TweenListAction : MonoBehaviour {
    public ActionObject[] actionObjList;

    private ArrayList actionList;
    private int m_actionIdx;

    private ArrayList m_addTween;   // エフェクトの追加余韻
    private ArrayList m_addExtra;   // 追加拡張余韻

    // Use this for initialization
    void Start () {
    }

    public void Begin(string key_) {
        m_addTween = new ArrayList();
        m_addExtra = new ArrayList();

        // An empty list or a key with no match leaves the component disabled, which also makes
        // OnActionFinish ignore calls.
        if (actionObjList.Length <= 0) {
            this.enabled = false;
            return;
        }

        actionList = new ArrayList();
        for (var i = 0; i < actionObjList.Length; ++i) {
            ActionObject actionObj = actionObjList[i];
            // Duplicate names are all kept, so three entries named with the key run as three steps
            // in order.
            if (key_ == actionObj.name) {
                actionList.Add (actionObj.action);
            }
        }

        if (actionList.Count <= 0) {
            this.enabled = false;
            return;
        }

        m_actionIdx = 0;
        this.enabled = true;
        ExecAction();
    }

    private void CopyTween(UITweener dest_, UITweener src_) {
        dest_.animationCurve = src_.animationCurve;
        dest_.callWhenFinished = src_.callWhenFinished;
        dest_.delay = src_.delay;
        dest_.duration = src_.duration;
        dest_.eventReceiver = src_.eventReceiver;
        dest_.ignoreTimeScale = src_.ignoreTimeScale;
        dest_.method = src_.method;
        dest_.onFinished = src_.onFinished;
        dest_.steeperCurves = src_.steeperCurves;
        dest_.style = src_.style;

        // PingPongの場合は時間を半分にする
        if (dest_.style == UITweener.Style.PingPong) {
            // A source duration of 1.0 becomes 0.5 on the copy.
            dest_.duration /= 2;
        }
        // Loopの場合もプレハブ側と同じ時間
        else if (dest_.style == UITweener.Style.Loop) {
            dest_.duration = src_.duration;
        }

        dest_.tweenGroup = src_.tweenGroup;
    }

    private void CopyTweenPosition(TweenPosition dest_, TweenPosition src_) {
        CopyTween(dest_, src_);

        // A zero from makes to an offset: at local position (10,0,0) with to (0,5,0) the copy
        // moves from (10,0,0) to (10,5,0). Otherwise to is absolute and the copy still starts at
        // the current position.
        if (src_.from == Vector3.zero) {
            dest_.from = transform.localPosition;
            dest_.to = transform.localPosition + src_.to;
        } else {
            dest_.from = transform.localPosition;
            dest_.to = src_.to;
        }
    }

    private void CopyTweenScale(TweenScale dest_, TweenScale src_) {
        CopyTween(dest_, src_);
        dest_.from = src_.from;
        dest_.to   = src_.to;
    }

    private void CopyTweenAlpha(TweenAlpha dest_, TweenAlpha src_) {
        CopyTween(dest_, src_);
        dest_.from = src_.from;
        dest_.to   = src_.to;
    }

    private void CopyTweenRotattion(TweenRotation dest_, TweenRotation src_) {
        CopyTween(dest_, src_);
        dest_.from = src_.from;
        dest_.to   = src_.to;
    }

    private void ExecAction() {
        // Only the first component of each tween type on the action object is cloned, and each
        // clone starts from the beginning at once.
        var action = (GameObject)actionList[m_actionIdx];

        TweenPosition tweenPosition = action.GetComponent<TweenPosition>();
        if (tweenPosition) {
            TweenPosition tpos = gameObject.AddComponent<TweenPosition>();
            CopyTweenPosition(tpos, tweenPosition);

            tpos.ResetToBeginning();
            tpos.PlayForward();

            m_addTween.Add(tpos);
        }

        TweenScale tweenScale = action.GetComponent<TweenScale>();
        if (tweenScale) {
            TweenScale tscl = gameObject.AddComponent<TweenScale>();
            CopyTweenScale(tscl, tweenScale);

            tscl.ResetToBeginning();
            tscl.PlayForward();

            m_addTween.Add(tscl);
        }

        TweenAlpha tweenAlpha = action.GetComponent<TweenAlpha>();
        if (tweenAlpha) {
            TweenAlpha tapc = gameObject.AddComponent<TweenAlpha>();
            CopyTweenAlpha(tapc, tweenAlpha);

            tapc.ResetToBeginning();
            tapc.PlayForward();

            m_addTween.Add(tapc);
        }

        TweenRotation tweenRotation = action.GetComponent<TweenRotation>();
        if (tweenRotation) {
            TweenRotation trot = gameObject.AddComponent<TweenRotation>();
            CopyTweenRotattion(trot, tweenRotation);

            trot.ResetToBeginning();
            trot.PlayForward();

            m_addTween.Add(trot);
        }

        ExtraAction extraAction = action.GetComponent<ExtraAction>();
        if (extraAction) {
            var act = gameObject.AddComponent<ExtraAction>();
            act.Copy(extraAction.GetParam());
            act.enabled = true;

            m_addExtra.Add(act);
        }

        PlaySEAction sound_ = action.GetComponent<PlaySEAction>();
        // The sound component is played where it sits, not cloned.
        if (sound_) {
            sound_.Play();
        }
    }

    // 再生終了
    public void OnActionFinish() {
        if (this.enabled == false) {
            return;
        }

        // Clones of the finished step are removed before the next step adds its own.
        foreach (UITweener t in m_addTween) {
            Destroy(t);
        }

        foreach (ExtraAction e in m_addExtra) {
            Destroy(e);
        }


        // With two matched actions the index goes from 0 to 1 and runs the second; the next call
        // makes it 2, which ends the sequence and resets the index to 0.
        m_actionIdx++;
        if (m_actionIdx < actionList.Count) {
            ExecAction(); 
            return;
        }
        this.enabled = false;
        m_actionIdx = 0;
        transform.SendMessage ("OnTweenListActionFinish");
    }

}
