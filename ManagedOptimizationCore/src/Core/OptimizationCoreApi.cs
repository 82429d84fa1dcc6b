/*
 * Declares the status and feature enums that the license wrappers in GlobalFunctions take or
 * return. These values cross to native code as ints, so their explicit numbers and declaration
 * order must stay as they are.
 */
using InteropDotNet;

namespace Synoro.Core
{
    public enum LicenseStatus
    {
        /// <summary>
        /// NoLicense is 0 and the other members count up from it: LicenseValid is 1, through to
        /// LicenseNewerVersion at 6.
        /// </summary>
        NoLicense = 0,
        LicenseValid,
        LicenseExpired,
        LicenseInvalid,
        LicenseUnknown,
        LicenseObsoleteVersion,
        LicenseNewerVersion
    }

    public enum DeveloperFeature
    {
        NetDeveloperFeature = 2,
        JavaDeveloperFeature = 3,
        MultiUserDeveloperFeature = 4
    }

    public enum ProductionFeature
    {
        ChangeObjectFeature = 0,
        AutomaticTerminationFeature = 1,
        MultithreadedDeterminismFeature = 2,
        DistributedOptimizationFeature = 3,
        CppBinaryFeature = 4,
        DotNetBinaryFeature = 5,
        JavaByteCodeFeature = 6,
        MultiObjectiveOptimizationFeature = 7,
    }

    public enum FeatureStatus
    {
        UnknownFeature = -1,
        UnlicensedFeature = 0,
        LicensedFeature = 1
    }
} //namespace Synoro.Core
