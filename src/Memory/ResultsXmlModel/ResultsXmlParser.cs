/*
 * Reads a results XML file in one forward pass with XmlReader and rebuilds it as an in-memory
 * results structure. An opening element creates the current client, bank, cell, object, point,
 * registration, record, snapshot, result set or result and fills it from attributes and child
 * elements. The matching closing element attaches that object to its parent. The kind of
 * IResultsMemory returned is fixed by whichever of client, bank, a cell outside a bank,
 * registration or snapshot closes first. Every in-progress object is a local variable, so nesting
 * is tracked by which of them are non-null, except for sub objects, which are kept per level.
 */
using System;
using System.Xml;
using Telbetor.Memory.BankCell.ResultsXmlModel;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Memory.Tree;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.ResultsXmlModel
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ResultsXmlParser
    {
        /// <summary>
        /// Returns null when none of client, bank, cell, registration or snapshot closes in the
        /// file. Conversion errors from Convert or the ReadElementContentAs methods propagate to
        /// the caller.
        /// </summary>
        public static IResultsMemory ParseResultsFromXmlFile(string xmlFilePath, string xmlSchema)
        {
            ResultsClient resClient = null;

            ResultsBank resBank = null;
            ResultsCell resCell = null;

            ResultsMeasurementObject resObject = null;
            // Holds the sub object being built at each nesting level, indexed by the "level"
            // attribute, so levels 0 to 4 fit.
            ResultsMeasurementObject[] resSubObjects = new ResultsMeasurementObject[5];
            ResultsMeasurementPoint resPoint = null;

            ResultsRegistration resRegistration = null;
            ResultsSnapshot resSnapshot = null;
            ResultsRecord resRecord = null;

            ResultsSet resSet = null;
            LogicalResult logicalResult = null;
            NumericResult numericResult = null;
            WaveformResult waveformResult = null;
            TimeResult timeResult = null;

            IResultsMemory resultsMemory = null;

            // Comments, whitespace and processing instructions are skipped, so every node the loop
            // sees is markup that carries data.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.None;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.IgnoreProcessingInstructions = true;
            
            XmlReader reader = XmlReader.Create(xmlFilePath, settings);

            int bankNumber = 0;
            int cellNumber = 0;
            string clientName = string.Empty;

            int registrationNumber = 0;
            int registrationRecordCount = 0;

            int snapshotNumber = 0;

            int recordNumber = 0;

            // The level of the sub object opened most recently. It goes back down by one as each
            // nested sub object closes.
            int subObjectLevel = 0;

            // Set when a handler has already moved the reader onto the next element. The loop must
            // then process that element without calling Read again, or the element would be
            // skipped.
            bool stayedOnElement = false;

            string str;

            // Fixes "." as the decimal separator, so parsing does not depend on the current
            // culture.
            System.Globalization.NumberFormatInfo numberFormat = new System.Globalization.NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = ".";

            // On each pass the reader is either advanced by Read or reused where a handler left
            // it.
            while (stayedOnElement || reader.Read())
            {
                stayedOnElement = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        #region meter
                        case "meter":
                            reader.GetAttribute("model");
                            reader.GetAttribute("SN"); // serial numbers
                            break;
                        #endregion

                        #region client
                        case "client":
                            Convert.ToInt32(reader.GetAttribute("number"), numberFormat);
                            clientName = reader.GetAttribute("name");
                            resClient = new ResultsClient(clientName);
                            resClient.Description = reader.GetAttribute("description");
                            resClient.Address = reader.GetAttribute("address");
                            resClient.City = reader.GetAttribute("city");
                            resClient.ZipCode = reader.GetAttribute("zipcode");
                            break;
                        #endregion

                        #region bank
                        case "bank":
                            // Convert.ToInt32 returns 0 for a missing attribute and throws
                            // FormatException for text that is not numeric.
                            bankNumber = Convert.ToInt32(reader.GetAttribute("number"), numberFormat);
                            resBank = new ResultsBank(bankNumber);
                            break;
                        #endregion

                        #region cell
                        case "cell":
                            cellNumber = Convert.ToInt32(reader.GetAttribute("number"), numberFormat);
                            resCell = new ResultsCell(cellNumber);
                            break;
                        #endregion

                        #region measurement object
                        case "measurementObject":
                            resObject = new ResultsMeasurementObject();
                            resObject.Paths = new string[] { reader.GetAttribute("name") };
                            resObject.Description = reader.GetAttribute("description");
                            break;
                        #endregion

                        #region measurement sub object
                        case "measurementSubObject":
                            // A level of 5 or higher would index past resSubObjects and throw.
                            subObjectLevel = Convert.ToInt32(reader.GetAttribute("level"), numberFormat);
                            resSubObjects[subObjectLevel] = new ResultsMeasurementObject();
                            resSubObjects[subObjectLevel].Paths = new string[] { reader.GetAttribute("name") };
                            resSubObjects[subObjectLevel].Description = reader.GetAttribute("description");
                            break;
                        #endregion

                        #region measurement point
                        case "measurementPoint":
                            resPoint = new ResultsMeasurementPoint();
                            resPoint.Path = reader.GetAttribute("name");
                            resPoint.Description = reader.GetAttribute("description");
                            break;
                        #endregion

                        #region registration
                        case "registration":
                            registrationNumber = Convert.ToInt32(reader.GetAttribute("number"), numberFormat);
                            registrationRecordCount = Convert.ToInt32(reader.GetAttribute("recordsCount"), numberFormat);
                            resRegistration = new ResultsRegistration(registrationNumber, registrationRecordCount);
                            // Clears the record left from an earlier registration. Without this, a
                            // result set placed directly under this registration would be attached
                            // to that old record at the resultSet end tag.
                            resRecord = null;
                            break;
                        #endregion

                        #region record
                        case "record":
                            recordNumber = Convert.ToInt32(reader.GetAttribute("number"), numberFormat);
                            resRecord = new ResultsRecord(recordNumber);
                            break;
                        #endregion

                        #region snapshot
                        case "snapshot":
                            snapshotNumber = Convert.ToInt32(reader.GetAttribute("number"), numberFormat);
                            resSnapshot = new ResultsSnapshot(snapshotNumber);
                            break;
                        #endregion

                        #region result set
                        case "resultSet":
                            // Clears the numeric result of the previous set, so a flag that comes
                            // before any numeric result in this set goes to the set itself.
                            numericResult = null;
                            resSet = new ResultsSet();
                            // Moves to the "name" child. ReadInnerXml then returns its inner
                            // markup and leaves the reader on the node after the closing name tag.
                            reader.ReadToDescendant("name");
                            //<name> <sub>XYZ</sub>
                            str = reader.ReadInnerXml();
                            // ReadInnerXml writes the default namespace onto nested elements, for
                            // example <sub xmlns="...">. Removing that text lets the plain sub
                            // tags be stripped in the next step.
                            str = str.Replace(" xmlns=\"" + reader.NamespaceURI + "\"", "");
                            // Example: "U<sub>N</sub>" becomes "UN".
                            resSet.Name = str.Replace("<sub>", "").Replace("</sub>", ""); //no subscripts in data for the moment
                            // A following element, such as the first result, is left for the next
                            // pass of the loop to handle.
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion

                        #region logical result
                        case "logicalResult":
                            logicalResult = new LogicalResult();
                            reader.ReadToDescendant("name");
                            //<name> <sub>XYZ</sub>
                            str = reader.ReadInnerXml();
                            str = str.Replace(" xmlns=\"" + reader.NamespaceURI + "\"", "");
                            logicalResult.Name = str.Replace("<sub>", "").Replace("</sub>", ""); //no subscripts in data for the moment
                            // The children are read only in this fixed order. Each
                            // ReadElementContent call moves past its element, and a child that is
                            // absent or out of order is left to the main loop.
                            if (reader.Name == "value")
                            {
                                logicalResult.Value = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "trueValue")
                            {
                                logicalResult.TrueValue = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "falseValue")
                            {
                                logicalResult.FalseValue = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "nilValue")
                            {
                                logicalResult.NilValue = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "resultID")
                            {
                                logicalResult.ID = reader.ReadElementContentAsInt();
                            }
                            // If the reader instead sits on the closing logicalResult tag, the
                            // EndElement check below handles it in this same pass.
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion

                        #region numeric result
                        case "numericResult":
                            numericResult = new NumericResult();
                            reader.ReadToDescendant("name");
                            //<name> <sub>XYZ</sub>
                            str = reader.ReadInnerXml();
                            str = str.Replace(" xmlns=\"" + reader.NamespaceURI + "\"", "");
                            numericResult.Name = str.Replace("<sub>", "").Replace("</sub>", ""); //no subscripts in data for the moment
                            if (reader.Name == "baseValue")
                            {
                                numericResult.BaseValue = reader.ReadElementContentAsFloat();
                            }
                            if (reader.Name == "baseUnit")
                            {
                                numericResult.BaseUnit = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "value")
                            {
                                numericResult.Value = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "unit")
                            {
                                numericResult.Unit = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "baseUnitMultiplicity")
                            {
                                numericResult.BaseUnitMultiplicity = reader.ReadElementContentAsFloat();
                            }
                            if (reader.Name == "resultID")
                            {
                                numericResult.ID = reader.ReadElementContentAsInt();
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion

                        #region time result
                        case "timeResult":
                            timeResult = new TimeResult();
                            reader.ReadToDescendant("name");
                            //<name> <sub>XYZ</sub>
                            str = reader.ReadInnerXml();
                            str = str.Replace(" xmlns=\"" + reader.NamespaceURI + "\"", "");
                            timeResult.Name = str.Replace("<sub>", "").Replace("</sub>", ""); //no subscripts in data for the moment
                            if (reader.Name == "value")
                            {
                                timeResult.Value = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "unit")
                            {
                                timeResult.Unit = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "resultID")
                            {
                                timeResult.ID = reader.ReadElementContentAsInt();
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion

                        #region flag
                        case "flag":
                            LogicalResult flag = new LogicalResult();
                            reader.ReadToDescendant("name");
                            //<name> <sub>XYZ</sub>
                            str = reader.ReadInnerXml();
                            str = str.Replace(" xmlns=\"" + reader.NamespaceURI + "\"", "");
                            flag.Name = str.Replace("<sub>", "").Replace("</sub>", ""); //no subscripts in data for the moment
                            if (reader.Name == "value")
                            {
                                flag.Value = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "trueValue")
                            {
                                flag.TrueValue = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "falseValue")
                            {
                                flag.FalseValue = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "nilValue")
                            {
                                flag.NilValue = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "resultID")
                            {
                                flag.ID = reader.ReadElementContentAsInt();
                            }
                            // A flag belongs to the latest numeric result of the current set if
                            // one exists, otherwise to the set itself.
                            if (numericResult != null)
                            {
                                numericResult.AddFlag(flag);
                            }
                            else if (resSet != null)
                            {
                                resSet.Flag = flag;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion

                        #region waveform result
                        case "waveformResult":
                            waveformResult = new WaveformResult();
                            reader.ReadToDescendant("name");
                            //<name> <sub>XYZ</sub>
                            str = reader.ReadInnerXml();
                            str = str.Replace(" xmlns=\"" + reader.NamespaceURI + "\"", "");
                            waveformResult.Name = str.Replace("<sub>", "").Replace("</sub>", ""); //no subscripts in data for the moment
                            // Only the first sample is read here. Later sample siblings come back
                            // to the loop as elements and are handled by the "sample" case.
                            if (reader.Name == "sample")
                            {
                                waveformResult.AddWaveformSample(reader.ReadElementContentAsFloat());
                            }
                            if (reader.Name == "unit")
                            {
                                waveformResult.Unit = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "resultID")
                            {
                                waveformResult.ID = reader.ReadElementContentAsInt();
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion

                        #region sample
                        case "sample":
                            // Appends to the waveform opened most recently, which keeps the
                            // samples in document order.
                            waveformResult.AddWaveformSample(reader.ReadElementContentAsFloat());
                            if (reader.Name == "unit")
                            {
                                waveformResult.Unit = reader.ReadElementContentAsString();
                            }
                            if (reader.Name == "resultID")
                            {
                                waveformResult.ID = reader.ReadElementContentAsInt();
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                stayedOnElement = true;
                            }
                            break;
                        #endregion
                    }
                }

                // This check runs on the same pass as the element handling above. Handlers often
                // leave the reader on a closing tag, such as the one after resultID, and that tag
                // must be processed here before the next Read.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        #region client
                        case "client":
                            // The memory object is created on the first closing tag of this kind
                            // and reused for every later one.
                            if (resultsMemory == null)
                            {
                                resultsMemory = new ResultsTreeMemory();
                            }
                            (resultsMemory as ResultsTreeMemory).AddResultsClient(resClient);
                            break;
                        #endregion

                        #region bank
                        case "bank":
                            if (resultsMemory == null)
                            {
                                resultsMemory = new ResultsBankAndCellsMemory();
                            }
                            (resultsMemory as ResultsBankAndCellsMemory).AddResultsBank(resBank);
                            break;
                        #endregion

                        #region cell
                        case "cell":
                            // A cell goes into the current bank when one exists. Otherwise it goes
                            // to a cells-only memory.
                            if (resBank != null)
                            {
                                resBank.AddResultsCell(resCell);
                            }
                            else
                            {
                                if (resultsMemory == null)
                                {
                                    resultsMemory = new ResultsCellsMemory();
                                }
                                (resultsMemory as ResultsCellsMemory).AddResultsCell(resCell);
                            }
                            break;
                        #endregion

                        #region measurement object
                        case "measurementObject":
                            resClient.AddMeasurementObject(resObject);
                            break;
                        #endregion

                        #region measurement sub object
                        case "measurementSubObject":
                            // Level 0 attaches to the measurement object. Deeper levels attach to
                            // the sub object one level up, clear their own slot and step the level
                            // back, so an enclosing sub object's end tag sees the right level.
                            if (subObjectLevel == 0)
                            {
                                resObject.AddSubObject(resSubObjects[0]);
                                resSubObjects[0] = null;
                            }
                            else
                            {
                                resSubObjects[subObjectLevel - 1].AddSubObject(resSubObjects[subObjectLevel]);
                                resSubObjects[subObjectLevel] = null;
                                --subObjectLevel;
                            }
                            break;
                        #endregion

                        #region measurement point
                        case "measurementPoint":
                            // A point goes to the open sub object at the current level if one
                            // exists, otherwise directly to the measurement object.
                            if (resSubObjects[subObjectLevel] != null)
                            {
                                resSubObjects[subObjectLevel].AddMeasurementPoint(resPoint);
                            }
                            else
                            {
                                resObject.AddMeasurementPoint(resPoint);
                            }
                            break;
                        #endregion

                        #region registration
                        case "registration":
                            if (resultsMemory == null)
                            {
                                resultsMemory = new ResultsLoggerMemory();
                            }
                            (resultsMemory as ResultsLoggerMemory).AddResultsRegistration(resRegistration);
                            break;
                        #endregion

                        #region snapshot
                        case "snapshot":
                            if (resultsMemory == null)
                            {
                                resultsMemory = new ResultsSnapshotMemory();
                            }
                            (resultsMemory as ResultsSnapshotMemory).AddResultsSnapshot(resSnapshot);
                            break;
                        #endregion

                        #region record
                        case "record":
                            resRegistration.AddResultsRecord(resRecord);
                            break;
                        #endregion

                        #region result set
                        case "resultSet":
                            // The parent is chosen by priority: cell, then measurement point, then
                            // record, then registration, then snapshot. The first non-null one
                            // receives the set.
                            if (resCell != null)
                            {
                                resCell.AddResultSet(resSet);
                            }
                            else if (resPoint != null)
                            {
                                resPoint.AddResultSet(resSet);
                            }
                            else if (resRecord != null)
                            {
                                resRecord.AddResultsSet(resSet);
                            }
                            else if (resRegistration != null)
                            {
                                resRegistration.AddResultsSet(resSet);
                            }
                            else if (resSnapshot != null)
                            {
                                resSnapshot.AddResultsSet(resSet);
                            }
                            break;
                        #endregion

                        #region logical result
                        case "logicalResult":
                            // Results are added to the set opened most recently.
                            resSet.AddLogicalResult(logicalResult);
                            break;
                        #endregion

                        #region numeric result
                        case "numericResult":
                            resSet.AddNumericResult(numericResult);
                            break;
                        #endregion

                        #region time result
                        case "timeResult":
                            resSet.AddTimeResult(timeResult);
                            break;
                        #endregion

                        #region waveform result
                        case "waveformResult":
                            resSet.AddWaveformResult(waveformResult);
                            break;
                        #endregion
                    }
                }
            }

            // The reader is closed only after the loop finishes without throwing.
            reader.Close();
            return resultsMemory;
        }
    }
}
