/*
 * Extends IDataStorer with one operation that stores a ResultsClient under a given client name,
 * checked by static contract verification.
 */
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Tree.ResultsXmlModel;
using System;
using System.Diagnostics.Contracts;

namespace Telbetor.Memory.Tree
{
    internal interface IResultsTreeMemoryStorer : Telbetor.Common.IDataStorer
    {
        /// <param name="clientName">Имя клиента, под которым будут записаны данные.</param>
        [ContractVerification(true)]
        void StoreResultsClient (ResultsClient client, String clientName);
    }
}
