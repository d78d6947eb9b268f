using System;

namespace NETHookTest.Models
{
    /// <summary>
    /// Value holder for variables and type.
    /// </summary>
    /// <typeparam name="T">Type variable value is denoted.</typeparam>
    public class Result<T>:Result
    {
        /// <summary>
        /// Holds default(T) for failures, since Fail&lt;T&gt; passes default; only reachable
        /// through Value, which guards it.
        /// </summary>
        private readonly T value;

        /// <summary>
        /// Value holder. Can be used to denote a result and an error message.
        /// </summary>
        /// <param name="value">Value holder of type</param>
        /// <param name="isSuccess">boolean to denote if result is successful.</param>
        /// <param name="error">Error message if there is one</param>
        protected internal Result(T value, bool isSuccess, string error) : base(isSuccess, error)
        {
            // Stored as given, with no null check; a successful result may hold null.
            this.value = value;
        }

        /// <summary>
        /// Ensures successful operation before returning the value.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public T Value
        {
            get
            {
                // Reading Value on a failure throws instead of returning default(T), so callers
                // test IsSuccess or IsFailure first.
                if (!IsSuccess)
                {
                    throw new InvalidOperationException();
                }
                return value;
            }
        }
    }
}
