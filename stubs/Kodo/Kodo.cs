// Stand-in for the Kodo task library that Tasks/*.cs use; no registry serves it. Only the members
// the game calls: tasks, a task's shared data, a composite that runs its children in order, and a
// selector.
using System.Collections.Generic;

namespace Kodo
{
    public enum TaskResult
    {
        Success,
        Failure
    }

    /// <summary>
    /// Data shared by the tasks of one run, by key.
    /// </summary>
    public class KodoData
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public T GetData<T>(string key)
        {
            return (T)values[key];
        }
    }

    /// <summary>
    /// A task with no logic of its own fails.
    /// </summary>
    public class KodoTask
    {
        /// <summary>
        /// Inits the task on the data, then processes it.
        /// </summary>
        public TaskResult Run(KodoData data)
        {
            Init(data);
            return Process(data);
        }

        protected virtual void Init(KodoData data)
        {
        }

        protected virtual TaskResult Process(KodoData data)
        {
            return TaskResult.Failure;
        }
    }

    /// <summary>
    /// Runs its children in order, failing at the first that fails.
    /// </summary>
    public class KodoComposite : KodoTask
    {
        protected List<KodoTask> Children = new List<KodoTask>();

        public void Add(KodoTask task)
        {
            Children.Add(task);
        }

        protected override TaskResult Process(KodoData data)
        {
            foreach (var child in Children)
                if (child.Run(data) == TaskResult.Failure)
                    return TaskResult.Failure;
            return TaskResult.Success;
        }
    }

    /// <summary>
    /// Succeeds at the first child that succeeds, else fails.
    /// </summary>
    public class Selector : KodoComposite
    {
        public Selector(params KodoTask[] tasks)
        {
            Children.AddRange(tasks);
        }

        protected override TaskResult Process(KodoData data)
        {
            foreach (var child in Children)
                if (child.Run(data) == TaskResult.Success)
                    return TaskResult.Success;
            return TaskResult.Failure;
        }
    }
}
