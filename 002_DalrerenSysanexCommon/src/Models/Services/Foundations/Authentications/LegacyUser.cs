/*
 * Legacy user model that extends User with role links, which start as an empty list.
 */
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications
{
	class LegacyUser : User
    {
        public virtual ICollection<LegacyUserRole> UserRoles { get; set; } = new List<LegacyUserRole>();

    }
}
