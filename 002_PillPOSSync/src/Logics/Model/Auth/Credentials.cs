/*
 * Login input checked by DataAnnotations: only SapCode and Password are Required, and each
 * StringLength sets the allowed length range when validated.
 */
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Auth
{
  
    public class Credentials
    {
        [StringLength(30, MinimumLength = 1), Required]
        public string SapCode { get; set; }

        public string Username { get; set; }

        [StringLength(10, MinimumLength = 1), Required]
        public string Password { get; set; }
        
        /// <summary>
        /// Optional; a null value passes validation, but a given value must be 3 to 50 characters.
        /// </summary>
        [StringLength(50, MinimumLength = 3)]
        public string HardwareId { get; set; }

        [StringLength(12)]
        public string AppVersion { get; set; }
    }
}
