/*
 * Country reference record identified by a Guid and an SAP code, with a name.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.References
{

    public class Country : BaseEntity
    {


        public Guid CountryGuid { get; set; }

        public string SapCode { get; set; }

        public string Name { get; set; }



    }
}
