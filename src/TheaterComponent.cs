/*
 * Singleton holding shared references to theater controllers, effect pools and the comment log,
 * which other components reach through GetInstance.
 */
using UnityEngine;
using System.Collections;

public class TheaterComponent : Singleton<TheaterComponent>
    {
        public MenuController menuCtrl = null;
        public TutorialMenuController tutorialMenuCtrl = null;
        public MenuCommonDisp menuCommonDisp = null;
        public TheaterMain theaterMainCtrl = null;
        public ArrayList activeVisitorList = null;
        public EffectFruitStarCtrl effectFruitStarCtrl = null;
        public NGUIParticlePool addEpParticleCtrl = null;
        public NGUIParticlePool effectFruitHitCtrl = null;
        public NGUIParticlePool effectFruitMoveCtrl = null;
        public NGUIParticle effectGetPresentBoxCtrl = null;
        public bool isDebugAvatarOpen = false;

        public CommentLogCtrl commentLogCtrl = null;


        public void Init()
        {
            // Creates an empty visitor list, replacing any earlier one.
            activeVisitorList = new ArrayList();
        }

        public void Term()
        {
            // Clears only the visitor list and effectFruitStarCtrl; every other reference stays
            // set.
            activeVisitorList = null;
            effectFruitStarCtrl = null;
        }
    }
