/*
 * Provides a static, level-filtered logger. Every call first records its message in the AppLog
 * singleton, whatever the level. It then writes to the Unity console only if mLevel is at or above
 * the message's own level. The level starts at NONE, so nothing reaches the console until level is
 * called. lockLv can freeze the current level against later level calls. d and v are recorded in
 * AppLog with the INFO type, the same as i.
 */
using UnityEngine;

namespace Dorbetor
{
    public class Log
    {

        public Log ()
        {
        }

        public enum LEVEL
        {
            NONE    = 0,
            ERROR   = 1,
            WARNING = 2,
            INFO    = 3,
            DEBUG   = 4,
            VERBOSE = 5,
        }

        /// <summary>
        /// While this is true, level calls are ignored until lockLv(false) is called.
        /// </summary>
        private static bool    mLvLock = false;
        private static LEVEL    mLevel  = LEVEL.NONE;

        public static void    level ( LEVEL l )
        {
            // For example, after lockLv(true), calling level(VERBOSE) leaves the level at whatever
            // it was, NONE by default.
            if ( mLvLock ) return;
            mLevel = l;
        }

        public static void lockLv ( bool is_lock )
        {
            mLvLock = is_lock;
        }

        static Log ()
        {
        }

        public static void    e ( System.Object mes )
        {
            Singleton<AppLog>.GetInstance().Set( mes, false, AppLog.TYPE.ERROR);
            // Errors reach the console at every level except NONE and carry an "err:" prefix.
            switch( mLevel ){
            case LEVEL.NONE: break;
            default:
                Debug.Log ("err:" + mes + getInfo());                
                break;
            }
        }

        public static void    w ( System.Object mes )
        {
            Singleton<AppLog>.GetInstance().Set( mes, false, AppLog.TYPE.WARNING);
            // Each method lists the levels that stay silent for it. For example, w prints from
            // WARNING upward and v prints only at VERBOSE.
            switch( mLevel ){
            case LEVEL.NONE: break;
            case LEVEL.ERROR: break;
            default:
                Debug.LogWarning (mes + getInfo());
                break;
            }
        }

        public static void    i ( System.Object mes )
        {
            Singleton<AppLog>.GetInstance().Set( mes, false, AppLog.TYPE.INFO);
            switch( mLevel ){
            case LEVEL.NONE: break;
            case LEVEL.ERROR: break;
            case LEVEL.WARNING: break;
            default:
                Debug.Log (mes + getInfo());
                break;
            }
        }

        public static void    d ( System.Object mes )
        {
            Singleton<AppLog>.GetInstance().Set( mes, false, AppLog.TYPE.INFO);
            switch( mLevel ){
            case LEVEL.NONE: break;
            case LEVEL.ERROR: break;
            case LEVEL.WARNING: break;
            case LEVEL.INFO: break;
            default:
                Debug.Log (mes + getInfo());
                break;
            }
        }

        public static void    v ( System.Object mes )
        {
            Singleton<AppLog>.GetInstance().Set( mes, false, AppLog.TYPE.INFO);
            switch( mLevel ){
            case LEVEL.NONE: break;
            case LEVEL.ERROR: break;
            case LEVEL.WARNING: break;
            case LEVEL.INFO: break;
            case LEVEL.DEBUG: break;
            default:
                Debug.Log (mes + getInfo());
                break;
            }
        }

        private static string getInfo()
        {
            // Returns an empty string, so the console suffix added by each method is currently
            // empty.
            return string.Empty;
        }

    }
}
