/*
 * Holds player limit settings and a per-level table. UserDataSystem is a System row of caps and
 * prices. UserDataLv is a plain row per level that carries the level's exp and capacities, with
 * collection_tree_flg stored as an int.
 */
using UnityEngine;

public partial class MasterData {
    public class UserDataSystem : MasterBase.System {
        public int level_limit;
        public int card_limit;
        public int friend_limit;
        public int stamina_recover_time;
        public int stamina_heal_jewel_num;
        public int tension_limit;
        public int tension_used;
        public int present_limit;
        public int add_card_having_price;
        public int add_card_having_num;
    }

    public class UserDataLv {
        /**
         * 1: lv;
         * 2: exp;
         * 3: stamina_max;
         * 4: friend_max;
         * 5: card_max;
        */  
        public int lv;
        public int exp;
        public int stamina_max;
        public int friend_max;
        public int card_max;
        public int spectator_max;
        public int emotional_max;
        public int collection_tree_flg;
    }
}
