/*
 * Builds a supplier from the lines of a text description. Each key: value line either names the
 * supplier, starts a new action, or adds an input or output to the most recently started action.
 * Inventory and Citizen then use the parsed actions, via GetActionsForOutput, to find what
 * produces a given item and what it costs. The nested Action, Input, Output and Range types hold
 * the parsed data and format it back for logging.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Indigo;
using System.Collections;

namespace Antiford_Crossing.Data
{
    public class Supplier
    {
        /// <summary>
        /// Splits a line into key and value; the value may contain only word characters, spaces,
        /// commas and square brackets.
        /// </summary>
        static Regex ReadLine = new Regex(@"(.+)\s*:\s+([\[\],\w\s]+)", RegexOptions.Compiled);
        /// <summary>
        /// Matches an amount, then x and a space, then the item name, where the amount is a single
        /// number or a bracketed pair such as [1, 3].
        /// </summary>
        static Regex InputOutput = new Regex(@"((?:\d+)|(?:\[(?:\d+), (?:\d+)\]))x\s(.+)", RegexOptions.Compiled);
        static Regex RewardRange = new Regex(@"\[(\d+), (\d+)\]", RegexOptions.Compiled);
        static Regex Cost = new Regex(@"(\d+)", RegexOptions.Compiled);

        /// <summary>
        /// Set by PlaceManager when a place with the same name is added; Citizen reads its door to
        /// plan a route.
        /// </summary>
        public Place Place;

        public string Name { get; private set; }
        public List<Action> Actions;

        public Supplier(string[] lines)
        {
            Actions = new List<Action>();

            for (int i = 0; i < lines.Length; ++i)
            {
                Match m = ReadLine.Match(lines[i]);
                // Lines that do not match, such as blank ones, are skipped rather than rejected.
                if (!m.Success)
                    continue;

                string key = m.Groups[1].Value;
                string val = m.Groups[2].Value;

                switch (key)
                {
                    case "name": Name = val; break;
                    case "controller": break;
                    case "action": Actions.Add(new Action { Name = val, Parent = this }); break;
                    case "in": AddInput(val); break;
                    case "out": AddOutput(val); break;
                    // Any other key that does match aborts parsing of the whole supplier.
                    default: throw new InvalidOperationException(string.Format("Invalid command: {0}", key));
                }
            }
        }

        public IEnumerable<Action> GetActionsForOutput(string desiredOutput)
        {
            // An action is yielded once for each of its outputs named desiredOutput, so it appears
            // twice if it lists that output twice.
            foreach (var action in Actions)
                foreach (var output in action.Outputs)
                    if (output.Name == desiredOutput)
                        yield return action;
        }

        void AddInput(string value)
        {
            Action action = GetCurrentAction();
            Input input = new Input();
            Match match = InputOutput.Match(value);
            // Inputs take a plain number: '2x wheat' gives Cost 2 and Name wheat.
            input.Cost = int.Parse(match.Groups[1].Value);
            input.Name = match.Groups[2].Value;

            action.Inputs.Add(input);
        }

        void AddOutput(string value)
        {
            Action action = GetCurrentAction();
            Output output = new Output();
            Match match = InputOutput.Match(value);
            // '[1, 3]x wine' sets Reward to 1 through 3, while '2x fish' sets both Min and Max to
            // 2.
            if (RewardRange.IsMatch(match.Groups[1].Value))
            {
                Match range = RewardRange.Match(match.Groups[1].Value);
                output.Reward.Min = int.Parse(range.Groups[1].Value);
                output.Reward.Max = int.Parse(range.Groups[2].Value);
            }
            else
            {
                output.Reward.Min = output.Reward.Max = int.Parse(Cost.Match(match.Groups[1].Value).Groups[1].Value);
            }
            output.Name = match.Groups[2].Value;

            action.Outputs.Add(output);
        }

        private Action GetCurrentAction()
        {
            // In and out lines must come after an action line, since they attach to the last one.
            if (Actions.Count == 0)
                throw new IndexOutOfRangeException("No actions added!");
            return Actions[Actions.Count - 1];
        }

        public override string ToString()
        {
            return string.Format("{0}", Name);
        }

        public class Action
        {
            public Supplier Parent;
            public string Name;
            public List<Input> Inputs = new List<Input>();
            public List<Output> Outputs = new List<Output>();
            public override string ToString()
            {
                return string.Format("{0}", Name);
            }

            public int GetCostFor(string item)
            {
                foreach(var input in Inputs)
                    if (input.Name == item)
                        return input.Cost;
                throw new Exception(string.Format("No input taking {0}", item));
            }

            public Range GetRewardFor(string item)
            {
                foreach (var output in Outputs)
                    if (output.Name == item)
                        return output.Reward;
                throw new Exception(string.Format("No output returning {0}", item));
            }
        }
        public class Input
        {
            public string Name;
            public int Cost;

            public override string ToString()
            {
                // Formats as 'in: wheat x2'.
                return string.Format("in: {1} x{0}", Cost, Name);
            }
        }
        public class Output
        {
            public string Name;
            public Range Reward = new Range();
            public override string ToString()
            {
                return string.Format("out: {1}x {0}", Name, Reward.Min == Reward.Max ? Reward.Min.ToString() : Reward.ToString());
            }
        }

        public class Range
        {
            public int Min, Max;

            public override string ToString()
            {
                return string.Format("[{0}, {1}]", Min, Max);
            }
        }
    }
}
