using System;
namespace NETHookTest.Models
{
    /// <summary>
    /// Result class that represents the result of a function and the error message if there is one.
    /// </summary>
    public class Result

    {
        /// <summary>
        /// A helper class to indicate if an operation was successful. 
        /// </summary>
        /// <param name="isSuccess">Bool to identify if an operation is successful.</param>
        /// <param name="error">Flags if an error is found.</param>
        /// <exception cref="InvalidOperationException">Error if result is invalid.</exception>
        protected Result(bool isSuccess, string error)
        {
            // A successful result must carry exactly the empty string as its error; null also
            // counts as non-empty here, so passing null with success throws.
            if (isSuccess && error != string.Empty)
                throw new InvalidOperationException();
            // A failure needs a message, so an empty string is rejected; a null message with
            // failure passes this check and leaves Error null.
            if (!isSuccess && error == string.Empty)
                throw new InvalidOperationException();

            // Both properties are get-only, so a result never changes after this check.
            IsSuccess = isSuccess;
            Error = error;
        }

        /// <summary>
        /// Indicates whether the result is successful.
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// Returns true if the operation was a failure.
        /// </summary>
        public bool IsFailure => !IsSuccess;

        /// <summary>
        /// Indicates the error message, if there is any.
        /// </summary>
        public string Error { get; }

        /// <summary>
        /// Get a result representing a failed operation.
        /// </summary>
        /// <param name="message">Error message for said failure.</param>
        /// <returns>Result of operation</returns>
        public static Result Fail(string message) => new Result(false, message);

        /// <summary>
        /// Denotes a form of Result that is of a failure type.
        /// </summary>
        /// <typeparam name="T">Type of variable</typeparam>
        /// <param name="message">Message to be displayed</param>
        /// <returns>Result of Type T</returns>
        public static Result<T> Fail<T>(string message) => new Result<T>(default, false, message);


        /// <summary>
        /// Gets a result representing a successful operation.
        /// </summary>
        /// <returns>Result successfull.</returns>
        public static Result Ok() => new Result(true, string.Empty);

        /// <summary>
        /// Gets a result representing a successful operation.
        /// </summary>
        /// <typeparam name="T">The return type of the operation.</typeparam>
        /// <param name="value">The value associated with the result.</param>
        /// <returns>A successful result containing the specified value.</returns>
        public static Result<T> Ok<T>(T value) => new Result<T>(value, true, string.Empty);
    }
}
