using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.InteropServices;
using System.Globalization;
using Telbetor.Memory.PAT80X.IPE;

namespace Telbetor
{
    /// <summary>
    /// Class implementing access to fetcher XML output file.
    /// </summary>
    [ComVisible(false)]
    public class FetcherXmlDocument : XmlDocument
    {
        /// <summary>
        /// Maximum value of subobject level.
        /// </summary>
        private const Int32 m_MaxSubObjectLevel = 5;
        /// <summary>
        /// Value of the currently opened bank element.
        /// </summary>
        private XmlNode m_CurrentBank;
        /// <summary>
        /// Value of the currently opened cell element.
        /// </summary>
        private XmlNode m_CurrentCell;
        /// <summary>
        /// Value of the currently opened client element.
        /// </summary>
        private XmlNode m_CurrentClient;
        /// <summary>
        /// Value of the currently opened measurement object element.
        /// </summary>
        private XmlNode m_CurrentMeasurementObject;
        /// <summary>
        /// Value of the current subobject level.
        /// </summary>
        private Int32 m_CurrentMeasurementSubObjectLevel = 0;
        /// <summary>
        /// Value of the currently opened measurement subobject element.
        /// </summary>
        private XmlNode[] m_CurrentMeasurementSubObject = new XmlNode[m_MaxSubObjectLevel];
        /// <summary>
        /// Value of the currently opened measurement point element.
        /// </summary>
        private XmlNode m_CurrentMeasurementPoint;
        /// <summary>
        /// Value of the currently opened registration element.
        /// </summary>
        private XmlNode m_CurrentRegistration;
        /// <summary>
        /// Value of the currently opened snapshot element.
        /// </summary>
        private XmlNode m_CurrentSnapshot;
        /// <summary>
        /// Value of the currently opened record element.
        /// </summary>
        private XmlNode m_CurrentRecord;
        /// <summary>
        /// Value of the currently opened result set element.
        /// </summary>
        private XmlNode m_CurrentResultSet;
        /// <summary>
        /// Value of the currently opened numeric result element.
        /// </summary>
        private XmlNode m_CurrentNumericResult;
        /// <summary>
        /// Value of the currently opened time result element.
        /// </summary>
        private XmlNode m_CurrentTimeResult;


        /// <summary>
        /// Class constructor.
        /// Initializes default XML document.
        /// </summary>
        /// <param name="modelName">Device name.</param>
        /// <param name="serialNumber">Device serial number.</param>
        public FetcherXmlDocument(String modelName, String serialNumber)
            : base()
        {
            // Load schema from the resource files
            string localFilePath = GenerateSchema();
            //load the xml schema 
            XmlReader schemaReader = XmlReader.Create(new StringReader(localFilePath));
            // add XML schema for validation
            Schemas.Add("http://www.telbetor.pl/RalnoTia.xsd", schemaReader);
            // add declaration element
            XmlDeclaration xmldecl = CreateXmlDeclaration("1.0", "utf-8", "");
            // The declaration must be the first node of an XmlDocument, so it goes in before the
            // root. Adding the schema to Schemas does not check nodes as they are appended; the
            // tree is checked only by an explicit Validate call or by ValidateXmlFile.
            AppendChild(xmldecl);
            // add root element with name and serial number
            XmlElement rootElement = CreateElement("meter", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)rootElement.SetAttributeNode("model", null)).Value = modelName;
            ((XmlAttribute)rootElement.SetAttributeNode("SN", null)).Value = serialNumber;
            // Each Add* method records the element it creates as the current one of its kind, so
            // call order decides nesting. The orders are bank then cell; client, measurement
            // object, sub-objects, point; registration then record; and then result set, results
            // and flags. Elements use the RalnoTia namespace, while attributes have none and stay
            // unqualified.
            AppendChild(rootElement);
        }

        /// <summary>
        /// Adds new bank element.
        /// </summary>
        /// <param name="number">Bank number.</param>
        public void AddBank(int number)
        {
            // create bank element and add number attribute 
            XmlElement bankElement = CreateElement("bank", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)bankElement.SetAttributeNode("number", null)).Value = number.ToString();
            // add bank element to root node
            m_CurrentBank = DocumentElement.AppendChild(bankElement);
        }

        /// <summary>
        /// Adds new cell element.
        /// </summary>
        /// <param name="number">Cell number.</param>
        public void AddCell(int number)
        {
            // create cell element and add number attribute
            XmlElement cellElement = CreateElement("cell", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)cellElement.SetAttributeNode("number", null)).Value = number.ToString();
            // add cell element to current bank if there is any, if not add to root node
            if (m_CurrentBank == null)
                m_CurrentCell = DocumentElement.AppendChild(cellElement);
            else
                m_CurrentCell = m_CurrentBank.AppendChild(cellElement);
        }

        /// <summary>
        /// Adds new client information element.
        /// </summary>
        /// <param name="number">Client number.</param>
        /// <param name="name">Client name.</param>
        /// <param name="description">Client description.</param>
        /// <param name="address">Client address.</param>
        /// <param name="city">Client city.</param>
        /// <param name="zipcode">Client zipcode.</param>
        public void AddClient(int number, string name, string description,
          string address, string city, string zipcode)
        {
            // create client element and add attributes
            XmlElement clientElement = CreateElement("client", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)clientElement.SetAttributeNode("number", null)).Value = number.ToString();
            ((XmlAttribute)clientElement.SetAttributeNode("name", null)).Value = name;
            ((XmlAttribute)clientElement.SetAttributeNode("description", null)).Value = description;
            ((XmlAttribute)clientElement.SetAttributeNode("address", null)).Value = address;
            ((XmlAttribute)clientElement.SetAttributeNode("city", null)).Value = city;
            ((XmlAttribute)clientElement.SetAttributeNode("zipcode", null)).Value = zipcode;
            // reset following elements
            m_CurrentMeasurementSubObject = null;
            // The sub-object array becomes null here, not empty. AddMeasurementObject must
            // therefore run after AddClient before AddMeasurementSubObject, AddMeasurementPoint or
            // AddMeasurementSubObjectComment, because all three index the array and throw until
            // then. The sub-object level keeps its value from the previous client.
            m_CurrentMeasurementObject = null;
            // With no current point, AddResultSet falls back to the cell, record, registration or
            // snapshot until a new point is added.
            m_CurrentMeasurementPoint = null;
            // add client element to root node
            m_CurrentClient = DocumentElement.AppendChild(clientElement);
        }

        /// <summary>
        /// Adds new measurement object information element.
        /// </summary>
        /// <param name="name">Measurement object name.</param>
        /// <param name="description">Measurement object discription.</param>
        public void AddMeasurementObject(string name, string description)
        {
            // create measurement object element and add attributes
            XmlElement mObjectElement = CreateElement("measurementObject", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)mObjectElement.SetAttributeNode("name", null)).Value = name;
            ((XmlAttribute)mObjectElement.SetAttributeNode("description", null)).Value = description;
            //reset subobjects
            m_CurrentMeasurementSubObject = new XmlNode[m_MaxSubObjectLevel];
            // add measurement object element to current client
            m_CurrentMeasurementObject = m_CurrentClient.AppendChild(mObjectElement);
        }

        /// <summary>
        /// Adds new measurement subobject information element.
        /// </summary>
        /// <param name="level">Subobject level.</param>
        /// <param name="name">Subobject name.</param>
        /// <param name="description">Subobject description.</param>
        public void AddMeasurementSubObject(Int32 level, string name, string description)
        {
            // create measurement subobject element and add attributes
            XmlElement mSubObjectElement = CreateElement("measurementSubObject", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)mSubObjectElement.SetAttributeNode("level", null)).Value = level.ToString();
            ((XmlAttribute)mSubObjectElement.SetAttributeNode("name", null)).Value = name;
            ((XmlAttribute)mSubObjectElement.SetAttributeNode("description", null)).Value = description;
            // same or lower level?
            if (level < m_CurrentMeasurementSubObjectLevel)
                m_CurrentMeasurementSubObject[m_CurrentMeasurementSubObjectLevel] = null;
            // Level indexes an array of m_MaxSubObjectLevel (5) slots, so valid levels are 0..4; a
            // larger level throws IndexOutOfRangeException. Moving to a lower level clears only
            // the slot being left: going from level 2 to 0 empties slot 2 and keeps slot 1. A new
            // element at the same level overwrites its slot and becomes the parent for later
            // points.
            m_CurrentMeasurementSubObjectLevel = level;
            // Level 0 hangs under the current measurement object. Level n hangs under the latest
            // level n-1 element, which must exist; for example, level 2 straight after a new
            // measurement object throws because slot 1 is empty.
            if (level == 0)
                m_CurrentMeasurementSubObject[level] = m_CurrentMeasurementObject.AppendChild(mSubObjectElement);
            else
                m_CurrentMeasurementSubObject[level] = m_CurrentMeasurementSubObject[level - 1].AppendChild(mSubObjectElement);
        }

        /// <summary>
        /// Adds new measurement point information element.
        /// </summary>
        /// <param name="name">Measurement point name.</param>
        /// <param name="description">Measurement point description.</param>
        public void AddMeasurementPoint(string name, string description)
        {
            // create measurement point element and add attributes
            XmlElement mPointElement = CreateElement("measurementPoint", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)mPointElement.SetAttributeNode("name", null)).Value = name;
            ((XmlAttribute)mPointElement.SetAttributeNode("description", null)).Value = description;
            // add measurement point to current subobject
            if (m_CurrentMeasurementSubObject[m_CurrentMeasurementSubObjectLevel] != null)
                m_CurrentMeasurementPoint = m_CurrentMeasurementSubObject[m_CurrentMeasurementSubObjectLevel].AppendChild(mPointElement);
            else if (m_CurrentMeasurementObject != null)
                m_CurrentMeasurementPoint = m_CurrentMeasurementObject.AppendChild(mPointElement);
        }

        /// <summary>
        /// Adds new registration element.
        /// </summary>
        /// <param name="number">Registration number.</param>
        /// <param name="recordsCount">Number of records in registration.</param>
        public void AddRegistration(int number, int recordsCount)
        {
            // create registration element and add attributes
            XmlElement registrationElement = CreateElement("registration", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)registrationElement.SetAttributeNode("number", null)).Value = number.ToString();
            ((XmlAttribute)registrationElement.SetAttributeNode("recordsCount", null)).Value = recordsCount.ToString();
            // add registration to root node
            m_CurrentRegistration = DocumentElement.AppendChild(registrationElement);
            // A new registration starts without a record. Result sets therefore go directly under
            // the registration until AddRecord is called, unless a point or cell is current.
            m_CurrentRecord = null;
        }

        /// <summary>
        /// Adds new snapshot element.
        /// </summary>
        /// <param name="number">Snapshot number.</param>
        public void AddSnapshot(int number)
        {
            // create snapshot element and add number attribute
            XmlElement snapshotElement = CreateElement("snapshot", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)snapshotElement.SetAttributeNode("number", null)).Value = number.ToString();
            // add snapshot element to root node
            m_CurrentSnapshot = DocumentElement.AppendChild(snapshotElement);
        }

        /// <summary>
        /// Adds new record element in some registration.
        /// </summary>
        /// <param name="number">Record number.</param>
        public void AddRecord(int number)
        {
            // create record element and add attributes
            XmlElement recordElement = CreateElement("record", "http://www.telbetor.pl/RalnoTia.xsd");
            ((XmlAttribute)recordElement.SetAttributeNode("number", null)).Value = number.ToString();
            // register current record
            m_CurrentRecord = m_CurrentRegistration.AppendChild(recordElement);
        }

        /// <summary>
        /// Adds new result set.
        /// </summary>
        /// <param name="name">Result set name.</param>
        public void AddResultSet(TextWithSubscripts name)
        {
            // create result set element and add attributes
            XmlElement resultSetElement = CreateElement("resultSet", "http://www.telbetor.pl/RalnoTia.xsd");
            // Parents are tried in a fixed priority: point, cell, record, registration, snapshot.
            // None of the point, cell or registration fields is reset by AddBank, AddRegistration
            // or AddSnapshot. So after AddCell, later result sets keep going under that cell, and
            // after AddRegistration, a later snapshot still loses to the registration. If no
            // parent exists, the element is dropped and the previous result set stays current for
            // the results that follow.
            resultSetElement.AppendChild(CreateElementSubscript("name", name));
            // if current measurement point varaible is not null
            if (m_CurrentMeasurementPoint != null)
                m_CurrentResultSet = m_CurrentMeasurementPoint.AppendChild(resultSetElement);
            // if current cell varaible is not null
            else if (m_CurrentCell != null)
                m_CurrentResultSet = m_CurrentCell.AppendChild(resultSetElement);
            // if current record varaible is not null
            else if (m_CurrentRecord != null)
                m_CurrentResultSet = m_CurrentRecord.AppendChild(resultSetElement);
            // if current registration varaible is not null
            else if (m_CurrentRegistration != null)
                m_CurrentResultSet = m_CurrentRegistration.AppendChild(resultSetElement);
            // if current snapshot varaible is not null
            else if (m_CurrentSnapshot != null)
                m_CurrentResultSet = m_CurrentSnapshot.AppendChild(resultSetElement);
        }

        /// <summary>
        /// Adds new logical result element.
        /// </summary>
        /// <param name="name">Logical result name.</param>
        /// <param name="value">Logical result value.</param>
        /// <param name="trueValue">Logical result "true" value.</param>
        /// <param name="falseValue">Logical result "false" value.</param>
        /// <param name="nilValue">Logical result "nil" value.</param>
        /// <param name="resultID">Logical result ID.</param>
        public void AddLogicalResult(TextWithSubscripts name, string value, string trueValue,
          string falseValue, string nilValue, int resultID)
        {
            // if current result set varaible is null
            if (m_CurrentResultSet == null)
                return;
            // if true or false value are not given and value is not yet assigned
            bool _isTrue = (trueValue != null) && (trueValue.Length > 0);
            // The result is accepted only when both true and false values are given, or when none
            // of true, false and nil is given. For example, true "1" with an empty false value is
            // dropped, and so is a nil value on its own. All three empty gives a result with just
            // name, value and resultID.
            bool _isFalse = (falseValue != null) && (falseValue.Length > 0);
            bool _isNil = (nilValue != null) && (nilValue.Length > 0);
            if ((!_isTrue || !_isFalse) && (_isTrue || _isFalse || _isNil))
                // result is not valid nor false nor nil
                return;
            // create logical result element and add child nodes
            XmlElement resultElement = CreateElement("logicalResult", "http://www.telbetor.pl/RalnoTia.xsd");
            resultElement.AppendChild(CreateElementSubscript("name", name));
            XmlElement tmpElement = CreateElement("value", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(value);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // Optional children appear only when non-empty, always in the order value, trueValue,
            // falseValue, nilValue, resultID.
            if (_isTrue)
            {
                tmpElement = CreateElement("trueValue", "http://www.telbetor.pl/RalnoTia.xsd");
                tmpText = CreateTextNode(trueValue);
                tmpElement.AppendChild(tmpText);
                resultElement.AppendChild(tmpElement);
            }
            if (_isFalse)
            {
                tmpElement = CreateElement("falseValue", "http://www.telbetor.pl/RalnoTia.xsd");
                tmpText = CreateTextNode(falseValue);
                tmpElement.AppendChild(tmpText);
                resultElement.AppendChild(tmpElement);
            }
            if (_isNil)
            {
                tmpElement = CreateElement("nilValue", "http://www.telbetor.pl/RalnoTia.xsd");
                tmpText = CreateTextNode(nilValue);
                tmpElement.AppendChild(tmpText);
                resultElement.AppendChild(tmpElement);
            }
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // add logical result element to current result set
            m_CurrentResultSet.AppendChild(resultElement);
        }

        /// <summary>
        /// Adds new numeric result element.
        /// </summary>
        /// <param name="name">Numeric result name.</param>
        /// <param name="baseValue">Numeric result value (in base units).</param>
        /// <param name="baseUnit">Numeric result unit in base units.</param>
        /// <param name="value">Numeric result value (in recommended units).</param>
        /// <param name="unit">Numeric result unit in recommended units.</param>
        /// <param name="baseUnitMultiplicity">
        /// Multiplicity of base units in recommended ones.
        /// </param>
        /// <param name="resultID">Numeric result ID.</param>
        public void AddNumericResult(TextWithSubscripts name, float baseValue, string baseUnit,
          string value, string unit, float baseUnitMultiplicity, int resultID)
        {
            // if current result set varaible is null
            if (m_CurrentResultSet == null)
                return;
            // create culture information
            CultureInfo culture = new CultureInfo("en-US");
            // A culture fixed to en-US with "." keeps the decimal point independent of the
            // machine's locale. With format "E", 1234.5 is written as "1.234500E+003": six
            // decimals and at least three exponent digits.
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";
            // create numeric result element and add child nodes
            XmlElement resultElement = CreateElement("numericResult", "http://www.telbetor.pl/RalnoTia.xsd");
            resultElement.AppendChild(CreateElementSubscript("name", name));
            XmlElement tmpElement = CreateElement("baseValue", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(baseValue.ToString("E", culture));
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("baseUnit", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(baseUnit);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("value", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(value);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("unit", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(unit);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("baseUnitMultiplicity", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(baseUnitMultiplicity.ToString("E", culture));
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            // After resultID the element becomes the current numeric result, which is the parent
            // AddNumericResultFlag attaches to. That method does nothing while no numeric result
            // is current.
            resultElement.AppendChild(tmpElement);
            // add numeric element to current result set
            m_CurrentNumericResult = m_CurrentResultSet.AppendChild(resultElement);
        }

        /// <summary>
        /// Adds new numeric result flag element.
        /// </summary>
        /// <param name="name">Numeric result flag name.</param>
        /// <param name="value">Numeric result flag value.</param>
        /// <param name="trueValue">Numeric result flag "true" value.</param>
        /// <param name="falseValue">Numeric result flag "false" value.</param>
        /// <param name="nilValue">Numeric result flag "nil" value.</param>
        /// <param name="resultID">Numeric result flag ID.</param>
        public void AddNumericResultFlag(TextWithSubscripts name, string value, string trueValue,
          string falseValue, string nilValue, int resultID)
        {
            // if current numeric result varaible is null
            if (m_CurrentNumericResult == null)
                return;
            // create flag element and add child nodes
            XmlElement resultElement = CreateElement("flag", "http://www.telbetor.pl/RalnoTia.xsd");
            resultElement.AppendChild(CreateElementSubscript("name", name));
            XmlElement tmpElement = CreateElement("value", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(value);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // Unlike AddLogicalResult, trueValue and falseValue are always written here, even when
            // empty. Only nilValue is optional.
            tmpElement = CreateElement("trueValue", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(trueValue);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("falseValue", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(falseValue);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            if ((nilValue != null) && (nilValue.Length > 0))
            {
                tmpElement = CreateElement("nilValue", "http://www.telbetor.pl/RalnoTia.xsd");
                tmpText = CreateTextNode(nilValue);
                tmpElement.AppendChild(tmpText);
                resultElement.AppendChild(tmpElement);
            }
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // add numeric element flag to current numeric result
            m_CurrentNumericResult.AppendChild(resultElement);
        }

        /// <summary>
        /// Adds new time result element.
        /// </summary>
        /// <param name="name">Time result name.</param>
        /// <param name="value">Time result value.</param>
        /// <param name="unit">Time result unit.</param>
        /// <param name="resultID">Time result ID.</param>
        public void AddTimeResult(TextWithSubscripts name, string value,
          string unit, int resultID)
        {
            // if current result set varaible is null
            if (m_CurrentResultSet == null)
                return;
            // create time result element and add child nodes
            XmlElement resultElement = CreateElement("timeResult", "http://www.telbetor.pl/RalnoTia.xsd");
            // This element becomes the current time result, the parent for AddTimeResultFlag. That
            // method adds nothing while no time result is current.
            resultElement.AppendChild(CreateElementSubscript("name", name));
            XmlElement tmpElement = CreateElement("value", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(value);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("unit", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(unit);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // add time result element to current result set
            m_CurrentTimeResult = m_CurrentResultSet.AppendChild(resultElement);
        }

        /// <summary>
        /// Adds new time result flag element.
        /// </summary>
        /// <param name="name">Time result flag name.</param>
        /// <param name="value">Time result flag value.</param>
        /// <param name="trueValue">Time result flag "true" value.</param>
        /// <param name="falseValue">Time result flag "false" value.</param>
        /// <param name="nilValue">Time result flag "nil" value.</param>
        /// <param name="resultID">Time result flag ID.</param>
        public void AddTimeResultFlag(TextWithSubscripts name, string value, string trueValue,
          string falseValue, string nilValue, int resultID)
        {
            // if current time result varaible is null
            if (m_CurrentTimeResult == null)
                return;
            // create flag element and add child nodes
            XmlElement resultElement = CreateElement("flag", "http://www.telbetor.pl/RalnoTia.xsd");
            resultElement.AppendChild(CreateElementSubscript("name", name));
            XmlElement tmpElement = CreateElement("value", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(value);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // Same rule as numeric flags: trueValue and falseValue always appear, and nilValue
            // appears only when non-empty.
            tmpElement = CreateElement("trueValue", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(trueValue);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("falseValue", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(falseValue);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            if ((nilValue != null) && (nilValue.Length > 0))
            {
                tmpElement = CreateElement("nilValue", "http://www.telbetor.pl/RalnoTia.xsd");
                tmpText = CreateTextNode(nilValue);
                tmpElement.AppendChild(tmpText);
                resultElement.AppendChild(tmpElement);
            }
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // add flag element to current time result
            m_CurrentTimeResult.AppendChild(resultElement);
        }


        public void AddBarcodeResult(TextWithSubscripts name, string value, string type, int resultID)
        {
            // if current result set varaible is null
            if (m_CurrentResultSet == null)
                return;
            // create barcode result element and add child nodes
            XmlElement resultElement = CreateElement("barcodeResult", "http://www.telbetor.pl/RalnoTia.xsd");
            resultElement.AppendChild(CreateElementSubscript("name", name));
            XmlElement tmpElement = CreateElement("value", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(value);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("type", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(type);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // add barcode result element to current result set
            m_CurrentTimeResult = m_CurrentResultSet.AppendChild(resultElement);
        }


        /// <summary>
        /// Adds new waveform result element.
        /// </summary>
        /// <param name="name">Waveform result name.</param>
        /// <param name="waveform">Waveform result sample values (in relative units).</param>
        /// <param name="unit">Waveform result multiplicity ("%" mark or scalable).</param>
        /// <param name="resultID">Waveform result ID.</param>
        public void AddWaveformResult(TextWithSubscripts name, float[] waveform,
          string unit, int resultID)
        {
            // if current result set varaible is null
            if (m_CurrentResultSet == null)
                return;
            // create culture information
            CultureInfo culture = new CultureInfo("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";
            // create waveform result element and add child nodes
            XmlElement resultElement = CreateElement("waveformResult", "http://www.telbetor.pl/RalnoTia.xsd");
            resultElement.AppendChild(CreateElementSubscript("name", name));
            // create sample elements
            XmlElement[] samples = CreateElementWaveformSamples(waveform);
            // Samples go between name and unit. An empty waveform array adds no sample elements,
            // and a null array throws in CreateElementWaveformSamples.
            foreach (XmlElement sample in samples)
                resultElement.AppendChild(sample);
            XmlElement tmpElement = CreateElement("unit", "http://www.telbetor.pl/RalnoTia.xsd");
            XmlText tmpText = CreateTextNode(unit);
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            tmpElement = CreateElement("resultID", "http://www.telbetor.pl/RalnoTia.xsd");
            tmpText = CreateTextNode(resultID.ToString());
            tmpElement.AppendChild(tmpText);
            resultElement.AppendChild(tmpElement);
            // add waveform element to current result set
            m_CurrentNumericResult = m_CurrentResultSet.AppendChild(resultElement);
        }

        /// <summary>
        /// Adds a comment element to "cell" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddCellComment(String text)
        {
            // These comment helpers do not check their target, so calling one before the matching
            // Add* method throws NullReferenceException.
            XmlComment comment = CreateComment(text);
            m_CurrentCell.AppendChild(comment);
        }

        /// <summary>
        /// Adds a comment element to "client" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddClientComment(String text)
        {
            XmlComment comment = CreateComment(text);
            m_CurrentClient.AppendChild(comment);
        }

        /// <summary>
        /// Adds a comment element to "measurementObject" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddMeasurementObjectComment(String text)
        {
            XmlComment comment = CreateComment(text);
            m_CurrentMeasurementObject.AppendChild(comment);
        }

        /// <summary>
        /// Adds a comment element to "measurementSubObject" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddMeasurementSubObjectComment(String text)
        {
            XmlComment comment = CreateComment(text);
            // Uses the sub-object at the current level. This throws when that slot is empty, for
            // example after AddMeasurementObject but before any sub-object, or when AddClient has
            // left the array null.
            m_CurrentMeasurementSubObject[m_CurrentMeasurementSubObjectLevel].AppendChild(comment);
        }

        /// <summary>
        /// Adds a comment element to "measurementPoint" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddMeasurementPointComment(String text)
        {
            XmlComment comment = CreateComment(text);
            m_CurrentMeasurementPoint.AppendChild(comment);
        }

        /// <summary>
        /// Adds a comment element to "registration" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddRegistrationComment(String text)
        {
            XmlComment comment = CreateComment(text);
            m_CurrentRegistration.AppendChild(comment);
        }

        /// <summary>
        /// Adds a comment element to "resultSet" element.
        /// </summary>
        /// <param name="text">Comment text.</param>
        public void AddResultSetComment(String text)
        {
            XmlComment comment = CreateComment(text);
            m_CurrentResultSet.AppendChild(comment);
        }

        /// <summary>
        /// Creates "superscript" or "subscript" XML element.
        /// </summary>
        /// <param name="name">Element name (e.g. "name").</param>
        /// <param name="text">Text with subscripts.</param>
        /// <returns>Created XML element.</returns>
        private XmlElement CreateElementSubscript(string name, TextWithSubscripts text)
        {
            // Builds mixed content in enumeration order: plain segments become text nodes, and
            // subscript segments become sub child elements. For example, "U" followed by subscript
            // "1" gives name with text U and a sub element holding 1.
            XmlElement element = CreateElement(name, "http://www.telbetor.pl/RalnoTia.xsd");
            while (text.MoveNext())
            {
                if (text.Subscript)
                {
                    XmlElement subelement = CreateElement("sub", "http://www.telbetor.pl/RalnoTia.xsd");
                    XmlText subtext = CreateTextNode(text.Current);
                    subelement.AppendChild(subtext);
                    element.AppendChild(subelement);
                }
                else
                {
                    XmlText subtext = CreateTextNode(text.Current);
                    element.AppendChild(subtext);
                }
            }
            return element;
        }

        /// <summary>
        /// Creates "sample" XML elements.
        /// </summary>
        /// <param name="samples">Waveform samples.</param>
        /// <returns>Created XML elements.</returns>
        private XmlElement[] CreateElementWaveformSamples(float[] samples)
        {
            // create culture information
            CultureInfo culture = new CultureInfo("en-US");
            // Same number format as AddNumericResult, so 0.5 becomes "5.000000E-001". One sample
            // element is produced per array item.
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";
            // create elements
            XmlElement[] elements = new XmlElement[samples.Length];
            XmlText text = null;
            for (int i = 0; i < samples.Length; i++)
            {
                elements[i] = CreateElement("sample", "http://www.telbetor.pl/RalnoTia.xsd");
                text = CreateTextNode(samples[i].ToString("E", culture));
                elements[i].AppendChild(text);
            }
            // return elements
            return elements;
        }

        /// <summary>
        /// Generates xml schema.
        /// </summary>
        /// <returns>Text of the XML schema taken from the resources.</returns>
        public static string GenerateSchema()
        {
            // Returns the schema text itself, not a file path. Both the constructor and
            // ValidateXmlFile wrap it in a StringReader.
            return RalnoTia.Properties.Resource.RalnoTiaXmlSchema; 
        }

        /// <summary>
        /// Validates xml file for proper XMLSchema (RalnoTia.xsd).
        /// </summary>
        /// <param name="path">Full path to the file.</param>
        /// <returns>True if the file is valid and false if not.</returns>
        public static bool ValidateXmlFile(string path)
        {
            // create settings for validator
            XmlReaderSettings schemaSettings = new XmlReaderSettings();
            // With ValidationType.Schema and no ValidationEventHandler, any schema error throws
            // XmlSchemaValidationException during Load. The catches below turn that, and any other
            // failure such as a missing or malformed file, into false. Warnings are not reported.
            schemaSettings.ValidationType = ValidationType.Schema;

            //load the xml schema 
            XmlReader schemaReader = XmlReader.Create(new StringReader(GenerateSchema()));
            schemaSettings.Schemas.Add("http://www.telbetor.pl/RalnoTia.xsd", schemaReader);

            // put file to read
            XmlReader validatorReader = XmlReader.Create(path, schemaSettings);
            // initialize XML document for verification
            XmlDocument validatorXmlDocument = new XmlDocument();
            // try to read file
            try
            {
                // load file into document
                validatorXmlDocument.Load(validatorReader);
                // close reading stream
                validatorReader.Close();
            }
            catch (XmlSchemaValidationException)
            {
                // XML document is invalid - return invalid XML file code
                return false;
            }
            catch (Exception)
            {
                // XML document is invalid - return invalid XML file code
                return false;
            }
            // get root element
            XmlElement rootElement = validatorXmlDocument.DocumentElement;
            // check null value and namespace
            if ((rootElement == null) || (rootElement.NamespaceURI != "http://www.telbetor.pl/RalnoTia.xsd"))
                return false;

            // Reached only when loading raised no error and the root is in the RalnoTia namespace.
            // The namespace test is needed because elements outside the schema's target namespace
            // are not validated against it and raise no error.
            return true;
        }

    }
}
