/*
 * Chains continuations onto tasks so that they run on UnityTaskSync.UnityTaskScheduler, logging
 * exceptions through Unity's Debug. The Unity* methods log any exception the callback throws and
 * rethrow it, so the returned task faults too. The Enqueue variants take callbacks that return
 * tasks and Unwrap them, so the returned task finishes when the callback's task does. Catch and
 * UnityDebugCatch instead handle the antecedent's fault, rethrowing only exceptions of other
 * types.
 */
using Oblelin.Engine.Tasks;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine
{
    public static class TaskExtensions
    {
        /// <summary>
        /// An antecedent fault is only logged; action still runs and its task decides the outcome.
        /// If token is cancelled before the continuation starts, the returned task is cancelled and
        /// action never runs.
        /// </summary>
        public static Task UnityEnqueueWith(this Task task, Func<Task> action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        Debug.LogException(t.Exception);
                    }

                    try
                    {
                        return action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        throw;
                    }
                }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler)
                .Unwrap();
        }

        public static Task UnityEnqueueWith(this Task task, Func<Task, Task> action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        Debug.LogException(t.Exception);
                    }

                    try
                    {
                        return action(t);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        throw;
                    }
                }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler)
                .Unwrap();
        }
        
        public static Task UnityContinueWith(this Task task, Action action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Debug.LogException(t.Exception);
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler);
        }
        
        /// <summary>
        /// If the antecedent faulted or was cancelled, reading t.Result throws before action runs;
        /// the catch logs that and rethrows, so the returned task faults. On success the
        /// antecedent's result is passed through unchanged.
        /// </summary>
        public static Task<TResult> UnityContinueWith<TResult>(this Task<TResult> task, Action<TResult> action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Debug.LogException(t.Exception);
                }

                try
                {
                    action(t.Result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }

                return t.Result;
            }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler);
        }
        
        /// <summary>
        /// Callers may pass their own continuation options here. action receives the antecedent, so
        /// it can inspect the antecedent's status.
        /// </summary>
        public static Task UnityContinueWith(this Task task, Action<Task> action, CancellationToken token = default, TaskContinuationOptions taskContinuationOptions = TaskContinuationOptions.ExecuteSynchronously)
        {
            return task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Debug.LogException(t.Exception);
                }

                try
                {
                    action(t);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }, token, taskContinuationOptions, UnityTaskSync.UnityTaskScheduler);
        }
        
        /// <summary>
        /// There is no fault check up front: a faulted antecedent surfaces as the exception from
        /// t.Result, which is logged and rethrown.
        /// </summary>
        public static Task UnityEnqueueWith<TResult>(this Task<TResult> task, Func<TResult, Task> action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
            {
                try
                {
                    return action(t.Result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler).Unwrap();
        }

        /// <summary>
        /// Unwrap turns the Task&lt;Task&lt;TNextResult&gt;&gt; into one task that completes with
        /// the inner result.
        /// </summary>
        public static Task<TNextResult> UnityEnqueueWith<TResult, TNextResult>(this Task<TResult> task, Func<TResult, Task<TNextResult>> action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
            {
                try
                {
                    return action(t.Result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler).Unwrap();
        }
        
        /// <summary>
        /// action gets the antecedent task itself, faulted or not, and nothing is logged for the
        /// antecedent here.
        /// </summary>
        public static Task UnityContinueWith<TResult>(this Task<TResult> task, Action<Task<TResult>> action, CancellationToken token = default, TaskContinuationOptions taskContinuationOptions = TaskContinuationOptions.ExecuteSynchronously)
        {
            return task.ContinueWith(t =>
            {
                try
                {
                    action(t);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }, token, taskContinuationOptions, UnityTaskSync.UnityTaskScheduler);
        }
        
        /// <summary>
        /// Maps the result synchronously; a mapper that throws, or a faulted antecedent, faults the
        /// returned task.
        /// </summary>
        public static Task<TNewResult> UnityContinueWith<TResult, TNewResult>(this Task<TResult> task, Func<TResult, TNewResult> action, CancellationToken token = default)
        {
            return task.ContinueWith(t =>
            {
                try
                {
                    return action(t.Result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }, token, TaskContinuationOptions.ExecuteSynchronously, UnityTaskSync.UnityTaskScheduler);
        }

        /// <summary>
        /// Runs on the default scheduler, not the Unity one. A faulted task's Exception is an
        /// AggregateException, so the match is made on the exception it wraps (its base exception),
        /// the type the task faulted with.
        /// </summary>
        public static Task Catch<TException>(this Task task, Action<TException> catchAction, Action finallyAction = null) where TException : Exception
        {
            return task.ContinueWith((t) =>
            {
                // A cancelled antecedent has a null Exception, so catchAction is skipped, nothing
                // is rethrown, and the returned task completes normally.
                if (t.Exception?.GetBaseException() is TException exception)
                {
                    catchAction(exception);
                }

                finallyAction?.Invoke();

                if (t.IsFaulted && !(t.Exception.GetBaseException() is TException))
                {
                    // Throwing the AggregateException makes the returned task fault with it
                    // wrapped once more.
                    throw t.Exception;
                }
            });
        }
        
        public static Task<TResult> Catch<TResult, TException>(this Task<TResult> task, Action<TException> catchAction, Action finallyAction = null) where TException : Exception
        {
            return task.ContinueWith((t) =>
            {
                TResult result;
                // A matching fault yields default(TResult), for example 0 for int.
                if (t.Exception?.GetBaseException() is TException exception)
                {
                    result = default;
                    catchAction(exception);
                }
                else
                {
                    // t.Result rethrows any non-matching fault or cancellation, and this read
                    // happens before finallyAction is reached.
                    result = t.Result;
                }
                
                finallyAction?.Invoke();

                return result;
            });
        }
        
        public static Task UnityDebugCatch(this Task task)
        {
            // Exception matches every fault, so each fault is logged and the returned task
            // completes instead of faulting.
            return task.UnityDebugCatch<Exception>();
        }

        public static Task UnityDebugCatch<TException>(this Task task) where TException : Exception
        {
            return task.Catch<TException>(exception => Debug.LogException(exception));
        }
        
        public static Task<TResult> UnityDebugCatch<TResult, TException>(this Task<TResult> task) where TException : Exception
        {
            // A fault of the given type is logged and becomes a default result.
            return task.Catch<TResult, TException>(exception => Debug.LogException(exception));
        }
    }
}
