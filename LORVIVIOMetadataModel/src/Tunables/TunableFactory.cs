using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Creates the tunables of members for one parent.
    /// </summary>
    public sealed class TunableFactory
    {
        #region Fields
        /// <summary>
        /// The parent the created tunables belong to.
        /// </summary>
        private ITunableParent _parent;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="TunableFactory"/> class.
        /// </summary>
        public TunableFactory(ITunableParent parent)
        {
            _parent = parent;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Creates the member's tunable with its default value; null for a member that has none.
        /// </summary>
        public ITunable Create(IMember member)
        {
            MemberBase memberBase = member as MemberBase;
            return memberBase == null ? null : memberBase.CreateTunable(_parent);
        }

        /// <summary>
        /// Creates the member's tunable read from the reader; null for a member that has none.
        /// </summary>
        public ITunable Create(XmlReader reader, IMember member, ILog log)
        {
            MemberBase memberBase = member as MemberBase;
            return memberBase == null ? null : memberBase.CreateTunable(reader, _parent, log);
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.TunableFactory {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
