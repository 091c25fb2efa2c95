/*
 * CpkVersion is a System row that adds a file name, a download stage, a Boolean bind flag and a
 * priority.
 */
using System;

public partial class MasterData{
    public class CpkVersion : MasterBase.System {
        /**
         * 3:  cpk_file_name;
         * 4:  download_stage;
         * 5:  bind_on_stage;
         * 6:  priority;
         */
        public string cpk_file_name;
        public int download_stage;
        public Boolean bind_on_stage;
        public int priority;
    }
}
