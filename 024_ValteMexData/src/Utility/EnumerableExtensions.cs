namespace ValteMex.Data.Utility
{
    using System;
    using System.Collections.Generic;

    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Runs eagerly; an exception from action stops the loop with later items untouched.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var sourceItem in source)
            {
                action(sourceItem);
            }
        }

        public static void CopyTo<T>(this IEnumerable<T> source, IList<T> target, int index)
        {
            foreach (var item in source)
            {
                // Assigns through the indexer, so target must already have slots from index to
                // index + count − 1; nothing is appended.
                target[index++] = item;
            }
        }

        /// <summary>
        /// Executes <paramref name="ifSingle"/> when there is exactly one item in <paramref name="source"/>.
        /// Executes <paramref name="elseForAll"/> on all elements when there is more than one item in <paramref name="source"/>.
        /// </summary>
        /// <typeparam name="T">Type of item within the source.</typeparam>
        /// <param name="source">Source collection.</param>
        /// <param name="ifSingle">Action to perform if there is only one element.</param>
        /// <param name="elseForAll">Action to perform for all elements if there is more than one element.</param>
        public static void IfSingleOtherwiseForAll<T>(this IEnumerable<T> source, Action<T> ifSingle, Action<T> elseForAll)
        {
            // There are three main phases of execution:
            // 1. iterate over zero or more elements (runs zero times when source is empty)
            // 2. iterate over one+ elements (runs once when there's only one element, two+ times otherwise (TWO may be enough because we can break out of the operation))
            // 3. iterate over two+ elements (runs zero times when there's one or less elements)

            // The first and second iteration over the source aren't separate in terms of .Enumerator.MoveNext slots, so we're utilizing delegates to change the operation.
            // Delegate operation is like a state machine, performing action based on the current state. The states are as follows:
            // no elements -> single element -> multiple elements                          {break}
            //                                                                              |
            //                \/---------------------------------------------------------<-/

            T delayedItem = default(T);
            Action<T> delayedItemAction = null, loopAction;

            loopAction =
                firstLoopItem =>
                {
                    delayedItem = firstLoopItem;
                    delayedItemAction = ifSingle; // schedule execution of the "if single" action for the delayed item

                    loopAction =
                        secondLoopItem =>
                        {
                            // The pending first item now also gets elseForAll, run after the loop,
                            // so with several items it is handled last.
                            delayedItemAction = elseForAll; // when we have two or more items, we want to directly execute the "else" action
                            loopAction = elseForAll;
                            loopAction(secondLoopItem);
                        };
                };

            // Source is enumerated exactly once, so one-shot sequences are fine.
            foreach (var item in source)
            {
                loopAction(item);
            }

            // Execute the delayed item action when the item was scheduled for execution.
            if (delayedItemAction != null)
            {
                // Example: [] runs nothing; [a] runs ifSingle(a); [a, b, c] runs elseForAll on b,
                // c, then a.
                delayedItemAction(delayedItem);
            }
        }
    }
}
