/*
 * One of the seven product property kinds; it adds nothing to the shared members.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class SysPropertyDto : ProductPropertyDto
{
}
