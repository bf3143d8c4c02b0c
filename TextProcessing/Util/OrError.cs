/*
 * Holds either a success value or an error, told apart by IsError. Implicit conversions let a
 * method return a TValue or a TError directly, and ToString prints whichever one is held.
 */
namespace TellaRix.Util
{
    public class OrError<TValue, TError>
    {
        public TValue Value { get; private set; }
        public TError Error { get; private set; }
        public bool IsError { get; private set; }

        public OrError(TValue value)
        {
            Value = value;
            IsError = false;
        }

        public OrError(TError error)
        {
            Error = error;
            IsError = true;
        }

        public static implicit operator OrError<TValue, TError>(TValue value)
        {
            return new OrError<TValue, TError>(value);
        }
        public static implicit operator OrError<TValue, TError>(TError error)
        {
            return new OrError<TValue, TError>(error);
        }

        public override string ToString()
        {
            return IsError ? Error.ToString() : Value.ToString();
        }
    }
}
