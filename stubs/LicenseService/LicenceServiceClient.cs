// Stand-in for the licence server's client (DRAVOLIA.ControlSystem.LicenseService.Client.Api).
// The licence server can't be had here, so this client always refuses: every request throws,
// and no licence is ever handed out.
using System;
using System.Collections.Generic;

namespace DRAVOLIA.ControlSystem.LicenseService.Client.Api
{
    public class ApplicationInfo
    {
        public string AppUid { get; set; }
    }

    public class ModuleLicence
    {
        public string ModuleName { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
    }

    public class ApplicationLicence
    {
        public List<ModuleLicence> Licences { get; set; }
    }

    public class LicenceServiceClient
    {
        public ApplicationLicence GetLicences(ApplicationInfo application)
        {
            throw new InvalidOperationException($"The licence server refused the request of application {application.AppUid}");
        }
    }
}
