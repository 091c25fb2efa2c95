/*
 * One step row: an id that jumps look up, a nextid (-1 falls through to the next row), the step
 * type, and its argument values.
 */
namespace Rhythm
{
    internal class ScenarioParam
    {
        public int id;
        public int nextid;
        public ScenarioType type;
        public int[] val;

        public ScenarioParam(int i, int ni, ScenarioType t, int[] v = null)
        {
            this.id = i;
            this.nextid = ni;
            this.type = t;
            this.val = v;
        }
    }
}
