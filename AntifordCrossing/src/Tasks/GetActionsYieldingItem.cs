/*
 * A behaviour-tree task whose processing is left entirely to the base KodoTask.
 */
using Kodo;

namespace Antiford_Crossing.Tasks
{
    public class GetActionsYieldingItem : KodoTask
    {
        protected override TaskResult Process(KodoData data)
        {
            return base.Process(data);
        }
    }
}
