/*
 * Adds no members to ProductPropertyDto and fills ProductDto.CpuProperties.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class CpuPropertyDto : ProductPropertyDto
{
}
