using System;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Klasa walidująca nazwy klientów w sesji na karcie.
    /// Na karcie pamięci mogą być też inne dane, a nie tylko sesja.
    /// </summary>
    internal class ClientPathValidator
    {
        public static bool ValidateClientPath(string clientPath, out int clientNumber)
        {
            clientNumber = -1;

            if (clientPath != null && clientPath != string.Empty && clientPath.Contains("Customer_00"))
            {
                // Only the last character is parsed, so the number is a single digit from 0 to 9.
                // For example, "Customer_003" gives 3, while a non-digit last character returns
                // false and leaves clientNumber at -1.
                string clientNumberStr = clientPath.Substring(clientPath.Length - 1);
                try
                {
                    // Odtworzenie numeru z ostatniego znaku nazwy folderu
                    clientNumber = int.Parse(clientNumberStr);
                    return true;
                }
                catch (Exception)
                {
                }
                return false;
            }
            return false;
        }
    }
}
