using System.Collections.Generic;
using LORVIVIO.Metadata.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Defines a dictionary containing member name keys and the associated information
    /// relating to the members position within the classes serialized data and the member
    /// instance itself.
    /// </summary>
    public class MemberInfo : Dictionary<string, MemberOrderInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MemberInfo"/> class.
        /// </summary>
        public MemberInfo()
            : base()
        {
        }
    }

    /// <summary>
    /// Defines a structure describing a member and its position.
    /// </summary>
    public struct MemberOrderInfo
    {
        /// <summary>
        /// The private name of the member; used by the Member property.
        /// </summary>
        private IMember _member;

        /// <summary>
        /// The private field used for the position property.
        /// </summary>
        private int _position;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberOrderInfo"/>
        /// struct to the specified member instance and position values.
        /// </summary>
        /// <param name="member">
        /// The member instance that this structure is a description of.
        /// </param>
        /// <param name="position">
        /// The position of this members data within the pso data file.
        /// </param>
        public MemberOrderInfo(IMember member, int position)
        {
            _member = member;
            _position = position;
        }

        /// <summary>
        /// Gets the member instance that this instance of the
        /// <see cref="MemberOrderInfo"/> structure is a description of.
        /// </summary>
        public IMember Member
        {
            get { return _member; }
        }

        /// <summary>
        /// Gets the position of the member that this instance of the
        /// <see cref="MemberOrderInfo"/> is a description of.
        /// </summary>
        public int Position
        {
            get { return _position; }
        }
    }
} // LORVIVIO.Metadata.Model.Definitions namespace
