/*
 * Keeps one stored account record in the local credentials table, using Dapper over a new SQL
 * connection for each call. Saving replaces whatever rows exist with a single row that holds an
 * encrypted password and an upper-cased SapCode. Reading takes the first row back and decrypts the
 * password, then stamps the current machine's hardware id and the program version onto the
 * returned object. Clearing removes every row.
 */
namespace Pill.POS.Sync.Logics.Services
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using Dapper;
    using Helpers;
    using Managers;
    using Model.Auth;

    public class CredentialsService
    {
        /// <summary>
        /// Returns an empty Credentials object rather than null when the table has no rows. The
        /// hardware id and app version are set only on the returned object and are not written back
        /// to the table. Any failure is logged and rethrown as a plain Exception carrying the
        /// formatted message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Credentials GetCredentials()
        {
            try
            {
                using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    var credential = db.QueryFirstOrDefault<Credentials>("select * from credentials");
                    if (credential != null)
                    {
                        if (credential?.HardwareId != HardwareGenerator.GetHardwareId())
                        {
                            credential.HardwareId = HardwareGenerator.GetHardwareId();
                        }

                        // Blank or missing passwords are left as stored instead of being passed to
                        // decryption.
                        if (!string.IsNullOrWhiteSpace(credential?.Password))
                        {
                            credential.Password = Crypt.DecryptString(credential.Password);
                        }

                        credential.AppVersion = Program.ProductVersion;
                    }

                    return credential ?? new Credentials();
                }
            }
            catch (Exception ex)
            {
                SyncLogManager.Error("Учетная запись не найдена." + ExceptionHelper.GetErrorMessage(ex));
                throw new Exception(ExceptionHelper.GetErrorMessage(ex));
            }
        }

        /// <summary>
        /// Changes the passed object in place, so after the call its Password holds the encrypted
        /// text and its SapCode is upper-case. The insert lists no columns, so the table's columns
        /// must be SapCode, Username and Password in that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveCredentials(Credentials credentials)
        {
            try
            {
                using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    SyncLogManager.Info("Сохнранение учетных данных для SAP" + credentials.SapCode.ToUpper() + " - начало");
                    db.Query("delete from credentials");
                    credentials.Password = Crypt.EncryptString(credentials.Password);
                    credentials.SapCode = credentials.SapCode.ToUpper();
                    db.Query("insert into credentials values (@SapCode, @Username, @Password)", credentials);
                }

                SyncLogManager.Info("Сохнранение учетных данных для SAP" + credentials.SapCode.ToUpper() + " - начало");
            }
            catch (Exception ex)
            {
                throw new Exception(ExceptionHelper.GetErrorMessage(ex));
            }
        }

        /// <summary>
        /// Errors are not caught here and reach the caller unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCredentials()
        {
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                db.Execute("delete from credentials");
            }
        }
    }
}
