/*
 * Checks each product class code held by the batch item service against a remote JSON HTTP service
 * and writes the returned package data into ProductPack rows. Check resets the counters and
 * gathers the non-empty codes. For each code it makes a blocking GET, updates rows when the reply
 * reports success, and advances a percentage. After the loop it stores the current time as JSON in
 * a local text file. LastCheckDateTime reads that timestamp for LastCheckDate, and CanWorkWithMXIK
 * uses it to tell whether the last check is under a day old.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.MaxiSyncer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync
{
    public class MxikSycerViewModel
    {
        HttpClient client;
        public MxikSycerViewModel()
        {
            LastCheckDate = LastCheckDateTime();

            client = new HttpClient();
            // Relative query strings passed to Get resolve against this base; the MxikAddress
            // config key wins over the fallback.
            client.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["MxikAddress"] ?? "http://203.0.113.11:8088/");
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public T Get<T>(string query)
        {
            // Blocks on the tasks and does not check the status code; the body is deserialized
            // whatever it is, and an empty body yields null for a class type.
            HttpResponseMessage response = client.GetAsync(query).Result;
            string result = response.Content.ReadAsStringAsync().Result;
            return JsonConvert.DeserializeObject<T>(result);
        }

        public int UpdatedCount { get; set; }
        public int CheckCounter { get; set; }
        public int DeletedCounter { get; set; }
        public int ProcessCount { get; set; }
        public DateTime? LastCheckDate { get; set; }

        public void Check()
        {
            CheckCounter = 0;
            UpdatedCount = 0;
            DeletedCounter = 0;
            ProcessCount = 0;
            BatchRestSerivce batchRestSerivce = new BatchRestSerivce();
            batchRestSerivce.LoadItems();

            // Duplicates are kept, so a code shared by several items is queried and updated once
            // per item.
            List<string> MxikCodes = batchRestSerivce.Items.Where(w=> !String.IsNullOrEmpty(w.ProductClassCodeOFD)).Select(s => s.ProductClassCodeOFD).ToList();
           
            // One connection serves every update in the loop; Dapper opens a closed connection for
            // each Execute and closes it again.
            using (SqlConnection con = new SqlConnection(Logics.Managers.DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (string Mxik in MxikCodes)
                {
                    MxikCheckResponce205 result = this.Get<MxikCheckResponce205>("api/v1/marking/mxik/check?mxik_code=" + Mxik + "&language_id=uz");

                    // success is nullable; an empty body, or a null, false or missing flag, skips
                    // the update but still counts as checked.
                    if (result?.success == true)
                    {
                        // The same code is passed as old and new, so matching rows keep their code
                        // and only the OFD package fields are rewritten.
                        UpdatedCount += UpdateProductClassCode(Mxik, Mxik, result.data ,con);
                    }

                    CheckCounter += 1;
                    // Decimal division avoids integer truncation: 3 of 8 gives 0.375, and the cast
                    // below truncates 37.5 to 37. The loop body runs only when Count is above
                    // zero, so there is no division by zero.
                    Decimal progress = CheckCounter / (Decimal)MxikCodes.Count;
                    ProcessCount = (Int32)(progress * 100);
                }
            }

            // The stamp is written even when no codes were checked; the relative path resolves
            // against the current working directory.
            File.WriteAllText(MXIKCheckInfoFileName, JsonConvert.SerializeObject(DateTime.Now));

            LastCheckDate = LastCheckDateTime();
        }

        private static string MXIKCheckInfoFileName = @"MXIKCheckInfo.txt";

        public static Boolean CanWorkWithMXIK()
        {
            if (File.Exists(MXIKCheckInfoFileName) == false)
            {
                return false;
            }

            // Days counts whole elapsed days, so 23h59m gives 0 and still allows work, while
            // exactly 24h gives 1 and returns false.
            DateTime? lastCheckDate = JsonConvert.DeserializeObject<DateTime>(File.ReadAllText(MXIKCheckInfoFileName));

            if ((DateTime.Now - lastCheckDate).Value.Days >= 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no check has ever been stamped.
        /// </summary>
        private DateTime? LastCheckDateTime()
        {
            if(File.Exists(MXIKCheckInfoFileName)==false)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<DateTime>(File.ReadAllText(MXIKCheckInfoFileName));
        }

        /// <summary>
        /// Runs one UPDATE per package against the same matching rows, so the last package's values
        /// remain. The count adds rows per package: 2 packages matching 3 rows give 6. The
        /// collation makes the code match ignore case and accents.
        /// </summary>
        internal int UpdateProductClassCode(string mxik, string newMxik, List<PackageName> packageNames, SqlConnection con)
        {
            int count = 0;

            foreach (PackageName packageName in packageNames)
            {
                count += con.Execute(@"update ProductPack set ProductClassCodeOFD = @newMxik, OFDPackageCode = @code , 
                        OFDQR = @mxik , OFDNameUz = @nameUz , OFDPackageType = @packageType, OFDNameRu = @nameRu , 
                        OFDNameLat = @nameLat 
                        where ProductClassCodeOFD = (@mxik collate Cyrillic_General_CI_AI)",
                    new { mxik, packageName.code, newMxik, packageName.nameUz, packageName.packageType , packageName.nameRu , packageName.nameLat  });
            }

            return count;
        }
    }

    public class GetMxikResult
    {
        public string ProductMxikCode { get; set; }
    }

    /// <summary>
    /// Fields are nullable so that keys missing from the reply deserialize to null rather than
    /// defaults.
    /// </summary>
    class MxikCheckResponce205
    {
        public int? code { get; set; }
        public List<PackageName> data { get; set; }
        public List<MxikCheckResponceError205> errors { get; set; }
        public string reason { get; set; }
        public bool? success { get; set; }
        public int? recordTotal { get; set; }
    }

    class MxikCheckResponceError205
    {
        public string field { get; set; }
        public string message { get; set; }
    }

    public class PackageName
    {
        public int? code { get; set; }
        public string mxikCode { get; set; }
        public string nameUz { get; set; }
        public string packageType { get; set; }
        public string nameRu { get; set; }
        public string nameLat { get; set; }
    }
}
