/*
 * Adds no members to ProductPropertyDto and fills ProductDto.CamProperties.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class CamPropertyDto : ProductPropertyDto
{
}
