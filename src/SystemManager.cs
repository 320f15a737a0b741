using System;

/// <summary>
/// The client's platform and distribution codes, from the settings PLATFORM_CODE and
/// DISTRIBUTION_CODE.
/// </summary>
public class SystemManager
{
    public string PlatformCode = Environment.GetEnvironmentVariable("PLATFORM_CODE") ?? "android";
    public string DistributionCode = Environment.GetEnvironmentVariable("DISTRIBUTION_CODE") ?? "official";
}
