/*
 * Plain link between a user id and a role id, both strings.
 */
namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications
{
	class LegacyUserRole
    {
        public string UserId { get; set; }
        public string RoleId { get; set; }
    }
}
