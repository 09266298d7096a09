/*
 * Pulls a client number out of a path containing "Customer_00"; it returns false with clientNumber
 * left at -1 when the marker is absent or parsing fails.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MIC10k1 {
    internal class ClientPathValidator {
        public static bool ValidateClientPath(String clientPath, out int clientNumber) {
            clientNumber = -1;
            bool isValid = false;

            if (clientPath != null && clientPath != string.Empty && clientPath.Contains("Customer_00")) {
                // Only the last character is parsed, so "Customer_003" gives 3, while a trailing
                // letter or separator makes int.Parse throw, which is caught below.
                string numberFromClientPath = clientPath.Substring(clientPath.Length - 1);            
                try {
                    clientNumber = int.Parse(numberFromClientPath);
                    isValid = true;
                } catch(Exception) {                
                    isValid = false;
                }
            } else {
                return false; //nie posiadamy komórki klienta                    
            }
            return isValid;
        }
    }
}
