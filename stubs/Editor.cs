/*
 * Stand-in for the maker's LORVIVIO.Editor library, which can't be had: the argument-null
 * exception that names its argument from a lambda, and an undo engine that records nothing, so
 * suspending it does nothing. See README.md.
 */
using System;
using System.Linq.Expressions;

namespace LORVIVIO.Editor
{
    /// <summary>
    /// An <see cref="ArgumentNullException"/> that takes the argument's name from a lambda such as
    /// <c>() => reader</c>.
    /// </summary>
    public class SmartArgumentNullException : ArgumentNullException
    {
        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="SmartArgumentNullException"/> class.
        /// </summary>
        public SmartArgumentNullException(Expression<Func<object>> argument)
            : base(GetName(argument))
        {
        }
        #endregion // Constructor

        #region Methods
        private static string GetName(Expression<Func<object>> argument)
        {
            Expression body = argument.Body;
            UnaryExpression conversion = body as UnaryExpression;
            if (conversion != null)
            {
                body = conversion.Operand;
            }

            MemberExpression member = body as MemberExpression;
            return member != null ? member.Member.Name : body.ToString();
        }
        #endregion // Methods
    } // LORVIVIO.Editor.SmartArgumentNullException {Class}

    /// <summary>
    /// The engine that undoes actions on a model; this stand-in records none.
    /// </summary>
    public class UndoEngine
    {
    } // LORVIVIO.Editor.UndoEngine {Class}

    /// <summary>
    /// How an undo engine is suspended.
    /// </summary>
    public enum SuspendUndoEngineMode
    {
        /// <summary>
        /// The actions done while suspended are cleared.
        /// </summary>
        Clear,
    } // LORVIVIO.Editor.SuspendUndoEngineMode {Enum}

    /// <summary>
    /// Suspends an undo engine until disposed; the stand-in engine records nothing, so this does
    /// nothing.
    /// </summary>
    public sealed class SuspendUndoEngine : IDisposable
    {
        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="SuspendUndoEngine"/> class.
        /// </summary>
        public SuspendUndoEngine(UndoEngine engine)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="SuspendUndoEngine"/> class.
        /// </summary>
        public SuspendUndoEngine(UndoEngine engine, SuspendUndoEngineMode mode)
        {
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Resumes the undo engine.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion // Methods
    } // LORVIVIO.Editor.SuspendUndoEngine {Class}
} // LORVIVIO.Editor {Namespace}
