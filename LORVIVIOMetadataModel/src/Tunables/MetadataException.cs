/*
 * Defines the exception the metadata framework raises for critical problems, with one constructor
 * per kind of message: a plain message, a message with an inner cause, a format string with
 * arguments, or a lambda naming a null argument. The lambda constructor builds its message before
 * the base constructor runs, by passing the expression to GetMessage, which asks GetMemberName for
 * the member's name and places it in a fixed null-value message. No state is kept beyond what the
 * base Exception stores.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Permissions;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Exception that is thrown when the metadata framework detects a critical problem.
    /// </summary>
    public class MetadataException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataException"/>
        /// class with a specified error message.
        /// </summary>
        public MetadataException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataException"/>
        /// class with a specified error message and a reference to the inner
        /// exception that is the cause of this exception.
        /// </summary>
        internal MetadataException(String message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataException"/>
        /// class with a specified error message and optional arguments.
        /// </summary>
        public MetadataException(String message, params Object[] args)
            : base(message.FormatInvariant(args))
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataException"/>
        /// class with a specified argument name for the invalid value.
        /// </summary>
        public MetadataException(Expression<SimpleFunctionDelegate> argument)
            : base(GetMessage(argument))
        {

        }

        /// <summary>
        /// Gets the argument name from the specified expression.
        /// </summary>
        private static String GetMemberName(Expression<SimpleFunctionDelegate> expression)
        {
            // The cast requires the lambda body to be a member access, such as () => settings; any
            // other body throws InvalidCastException while the exception is still being
            // constructed.
            MemberExpression member = (MemberExpression)expression.Body;
            // Only the member's simple name is read, so () => settings gives "settings".
            return member.Member.Name;
        }

        /// <summary>
        /// Gets the appropriate exception message for the specified expression.
        /// </summary>
        private static String GetMessage(Expression<SimpleFunctionDelegate> expression)
        {
            String argumentName = GetMemberName(expression);
            // For () => settings this yields "Value cannot be null. Argument name: settings.".
            return "Value cannot be null. Argument name: {0}.".FormatInvariant(argumentName);
        }
    } // LORVIVIO.Metadata.Model.Tunables.MetadataException {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
