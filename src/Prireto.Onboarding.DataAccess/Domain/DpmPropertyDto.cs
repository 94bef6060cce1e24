/*
 * Adds no members to ProductPropertyDto and fills ProductDto.DpmProperties.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class DpmPropertyDto : ProductPropertyDto
{
}
