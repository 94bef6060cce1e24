/*
 * Adds no members to ProductPropertyDto and fills ProductDto.PoeProperties.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class PoePropertyDto : ProductPropertyDto
{
}
