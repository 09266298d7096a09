using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Logging.ResultsXmlModel
{
    /// <summary>
    /// pamięć wyników z loggera
    /// </summary>
    [ComVisible(false)]
    public class ResultsLoggerMemory : Telbetor.Memory.IResultsMemory
    {
        /// <summary>
        /// lista rejestracji z loggera
        /// </summary>
        protected List<ResultsRegistration> m_ResultsRegistrationsList = new List<ResultsRegistration>();

        /// <summary>
        /// konstruktor - nic nie robi ;-)
        /// </summary>
        public ResultsLoggerMemory()
        {
        }

        /// <summary>
        /// zwraca typ pamięci
        /// </summary>
        /// <returns></returns>
        public MemoryType GetMemoryType()
        {
            return MemoryType.LOGGER;
        }

        /// <summary>
        /// dodaje rejestrację z loggera
        /// </summary>
        /// <param name="resultsRegistration"></param>
        public void AddResultsRegistration(ResultsRegistration resultsRegistration)
        {
            // Null and duplicate registrations are stored as given, in call order.
            m_ResultsRegistrationsList.Add(resultsRegistration);
        }

        /// <summary>
        /// tablica zarejestrowanych rejestracji
        /// </summary>
        public ResultsRegistration[] ResultsRegistrations
        {
            get
            {
                // No registrations gives null rather than an empty array, so callers must check
                // for null.
                if (m_ResultsRegistrationsList.Count == 0)
                {
                    return null;
                }

                // Each call returns a new array copied from the list. Replacing its entries does
                // not change this memory.
                return m_ResultsRegistrationsList.ToArray();
            }
        }
    }
}
