/*
 * Declares how callers get an OnboardingDataContext or an ISystemDataContext, each with an
 * optional caller name that defaults to empty.
 */
using Prireto.Common.DataAccess.Interfaces;
using Prireto.Onboarding.DataAccess.PostgreSQL.AppCode;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Interfaces;

public interface IOnboardingDataContextFactory
{
    OnboardingDataContext Create(string callerMemberName = "");
    ISystemDataContext CreateSystemDataContext(string callerMemberName = "");
}
