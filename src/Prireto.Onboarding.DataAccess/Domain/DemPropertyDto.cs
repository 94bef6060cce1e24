/*
 * Adds no members to ProductPropertyDto and fills ProductDto.DemProperties.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class DemPropertyDto : ProductPropertyDto
{
}
