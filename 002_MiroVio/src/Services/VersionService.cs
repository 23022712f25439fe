/*
 * Checks a version number and platform with the server. Both are appended to MobileVersionUrl, so
 * 12 and "ios" give ...12/ios. On any exception it returns null, so callers must null-check the
 * result.
 */
using System;
using MiroVio.Plugin.RestClient;
using MiroVio.Models.ApiModels;
using System.Threading.Tasks;
using Version = MiroVio.Models.Entities.Version;

namespace MiroVio.Services
{
    public class VersionService
    {
        public async Task<VersionReturn<Version>> check_version(int version_no, string platform)
        {
            try
            {
                var result = await RestClient<int, VersionReturn<Version>>.GetSingleAsync(APIs.MobileVersionUrl + version_no + "/" + platform);
                return result;
            }
            catch (Exception)
            {
                return null;
            }   
        }
    }
}
