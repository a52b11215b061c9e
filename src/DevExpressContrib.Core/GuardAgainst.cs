/*
 * Each check returns quietly when the value passes; otherwise it hands a message format to Fail,
 * which inserts the name and throws. The checks return nothing, so callers place them as
 * statements before the work they protect.
 */
using System;

namespace DevExpressContrib.Core {
    /// <summary>
    /// Argument and value checks shared by all parts; a failed check throws
    /// InvalidOperationException whose message names the value.
    /// </summary>
    public static class GuardAgainst {
        public static void ArgumentIsNull(Object argument, String argumentName) {
            if (argument == null) {
                Fail("{0} must not be null.", argumentName);
            }
        }

        /// <summary>
        /// Whitespace counts as empty.
        /// </summary>
        public static void ArgumentIsNullOrEmpty(String argument, String argumentName) {
            // For example, "   " fails just like null or "".
            if (String.IsNullOrWhiteSpace(argument)) {
                Fail("{0} must not be null, empty or whitespace.", argumentName);
            }
        }

        public static void ArgumentIntegerIsLessThanOrEqualToZero(Int32 argument, String argumentName) {
            // Zero fails, as does every negative value.
            if (argument <= 0) {
                Fail("{0} must be greater than zero.", argumentName);
            }
        }

        /// <summary>
        /// The bounds are inclusive.
        /// </summary>
        public static void ArgumentIntegerOutOfRange(Int32 argument, Int32 minimum, Int32 maximum, String argumentName) {
            if (argument < minimum || argument > maximum) {
                // The bounds are joined into the format before String.Format runs. For example,
                // argument 11 with minimum 1, maximum 10 and name "Port" gives "Port must be
                // between 1 and 10.".
                Fail("{0} must be between " + minimum + " and " + maximum + ".", argumentName);
            }
        }

        public static void ValueIsGreaterThan(Int32 value, Int32 maximum, String valueName) {
            if (value > maximum) {
                Fail("{0} must not be greater than " + maximum + ".", valueName);
            }
        }

        public static void ValueIsNullOrEmpty(String value, String valueName) {
            // The same check and message as for an argument, so only the wording of the call
            // differs.
            ArgumentIsNullOrEmpty(value, valueName);
        }

        public static void ValueTypeIsNotTypeOf(Type valueType, Type expectedType, String valueName) {
            // The types must be equal: a subclass fails too, so typeof(FileStream) against
            // typeof(Stream) throws.
            if (valueType != expectedType) {
                Fail("{0} must be of type " + expectedType + ".", valueName);
            }
        }

        private static void Fail(String format, String name) {
            // The name fills the {0} of a format the guard methods build themselves, so the name
            // itself is never parsed as a format.
            throw new InvalidOperationException(String.Format(format, name));
        }
    }
}
