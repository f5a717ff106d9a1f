/*
 * Succeeds when the inventory stored in the task data holds at least desireQuantity of the desire
 * item, e.g. 3 held against 3 wanted succeeds.
 */
using Kodo;

namespace Antiford_Crossing.Tasks
{
    public class HasItem : KodoTask
    {
        protected override TaskResult Process(KodoData data)
        {
            var inv = data.GetData<Data.Inventory>("inventory");

            if (inv.GetQuantity(data.GetData<string>("desire")) >= data.GetData<int>("desireQuantity"))
            {
                return TaskResult.Success;
            }

            return TaskResult.Failure;
        }
    }
}
