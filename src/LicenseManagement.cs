using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Omronhostlink
{
    public class LicenseManagement
    {
        // The vendor's public key. A licence file holds the vendor's signature of ComputerId (Base64, RSA with SHA-256).
        const string PublicKey = "<RSAKeyValue><Modulus>s3cDVZa5HL9MIfP8myja/hGjoRB1bEZn9p18nd3pxOj2KLAXPRKRyO82aVh1JkLK+2R8cmK1iXJ6fK44HMyIUWQ0Jo0alSzMKWRW4wvKbGAcRMTYI3HndL0jkgkHLCm7EUXjAlkiAnOFSfLBBdFbn/6qpJXoMwZDUBy3GXZYlxMfUviP27dIgUrJjR17h4c44xv3oRsxnpijUUoPBug93lfeA/sTf6rptt4joH5BR+fWQzhxfkzGCbELvJ2CeSytMeltKnDhT41R1nX8vI4OW+F2Y1nUFfCWLIBEiv1kGFtnWBoBsI9gJ6/NpDU66m5IStA8AIC6CAJdZzUYKoPmTQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        static readonly TimeSpan DemoTime = TimeSpan.FromHours(2);
        public static readonly LicenseManagement Instance = new LicenseManagement();
        public LicenseCode Code;
        Stopwatch demoClock;

        public void Start()
        {
            lock (this)
            {
                if (demoClock == null)
                {
                    ATDriver.ComputerId = Environment.MachineName;
                    Code = Check();
                    demoClock = Stopwatch.StartNew();
                }
            }
            if (Code != LicenseCode.OK && demoClock.Elapsed > DemoTime)
                throw new InvalidOperationException("No valid licence: the demo time of 2 hours is over.");
        }

        LicenseCode Check()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(LicenseManagement).Assembly.Location), "Omronhostlink.lic");
            if (!File.Exists(file))
                return LicenseCode.NOTFOUND;
            try
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.FromXmlString(PublicKey);
                    byte[] signature = Convert.FromBase64String(File.ReadAllText(file).Trim());
                    bool valid = rsa.VerifyData(Encoding.UTF8.GetBytes(ATDriver.ComputerId), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    return valid ? LicenseCode.OK : LicenseCode.FAIL;
                }
            }
            catch (Exception)
            {
                return LicenseCode.FAIL;
            }
        }
    }
}
