using System;
using System.Collections.Generic;
using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// The PAT-80x settings: the four groups, their settings and the pages that hold them
    /// (layout in <see cref="SettingFetcherPAT80X"/>), and the conversion of pages to the settings tree and back.
    /// </summary>
    internal static class PAT80XSettings
    {
        #region Layout
        /// <summary>
        /// Size of a meter memory page, in bytes.
        /// </summary>
        public const int PageSize = 256;

        /// <summary>
        /// Number of autotest sequences.
        /// </summary>
        public const int SequenceCount = 4;

        /// <summary>
        /// Size of one autotest sequence on its page: the tests word and one word per test.
        /// </summary>
        public const int SequenceSize = 18;

        /// <summary>
        /// Pages of the groups, in the order of <see cref="GroupNames"/>.
        /// </summary>
        public static readonly ushort[] Pages = { 4, 5, 6, 7 };

        /// <summary>
        /// Names of the groups: printer configuration, meter configuration, manual-test settings, autotest sequences.
        /// </summary>
        public static readonly string[] GroupNames = { "Printer configuration", "Meter configuration", "Manual", "AutoTest" };

        /// <summary>
        /// The meter's tests, in the bit order of the tests word (as in the cell metadata of the results).
        /// </summary>
        public static readonly string[] Tests = { "RLN", "RPE", "RISO", "ISUB", "IPE", "IDELTA", "IT", "POWER" };

        /// <summary>
        /// Tests word of the manual-test settings: the tests that have a limit.
        /// </summary>
        public const ushort ManualTests = 0x7E;

        /// <summary>
        /// Tests words of the default autotest sequences: RLN RPE RISO ISUB; RLN RISO IT; RLN RPE RISO IPE POWER; RLN RPE IDELTA POWER.
        /// </summary>
        public static readonly ushort[] DefaultSequenceTests = { 0x0F, 0x45, 0x97, 0xA3 };
        #endregion

        #region Settings
        /// <summary>
        /// Settings of the printer configuration.
        /// </summary>
        public static readonly PAT80XSetting[] PrinterConfig = {
            new PAT80XSetting("Auto print", 0, 0, "off", "on"),
            new PAT80XSetting("Copies", null, 1, 0, 1, 9, 1)
        };

        /// <summary>
        /// Settings of the meter configuration: the nominal current of RPE (with its method) and the nominal voltage of RISO.
        /// </summary>
        public static readonly PAT80XSetting[] MeterConfig = {
            new PAT80XSetting("RPE current", 0, 0, "200 mA", "10 A 2p", "10 A 3p", "10 A 4p", "25 A 2p", "25 A 3p", "25 A 4p"),
            new PAT80XSetting("RISO Unom", 1, 3, "100 V", "250 V", "500 V")
        };

        /// <summary>
        /// Settings of each test, in the order of <see cref="Tests"/>: the limits as the results code them.
        /// </summary>
        private static readonly PAT80XSetting[][] TestSettings = {
            new PAT80XSetting[0],
            new PAT80XSetting[] { new PAT80XSetting("Limit", "Ω", 0.01f, 2, 1, 199, 30) },
            new PAT80XSetting[] { new PAT80XSetting("Limit", "MΩ", 0.1f, 1, 1, 99, 10) },
            new PAT80XSetting[] { new PAT80XSetting("Limit", "mA", 0.01f, 2, 1, 990, 350) },
            new PAT80XSetting[] { new PAT80XSetting("Limit", "mA", 0.01f, 2, 1, 990, 350) },
            new PAT80XSetting[] { new PAT80XSetting("Limit", "mA", 0.01f, 2, 1, 990, 350) },
            new PAT80XSetting[] { new PAT80XSetting("Limit", "mA", 0.01f, 2, 1, 990, 50) },
            new PAT80XSetting[0]
        };
        #endregion

        #region Methods
        /// <summary>
        /// Gives the settings of a test.
        /// </summary>
        /// <param name="test">Test name (one of <see cref="Tests"/>).</param>
        /// <returns>The test's settings.</returns>
        /// <exception cref="FetchException">The meter has no such test.</exception>
        public static PAT80XSetting[] GetTestSettings(string test)
        {
            int index = Array.IndexOf(Tests, test);
            if (index < 0)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            return TestSettings[index];
        }

        /// <summary>
        /// Converts a setting set read from the settings XML to the node of the codes of the given settings.
        /// </summary>
        /// <param name="settingSet">The setting set.</param>
        /// <param name="settings">The settings the set holds.</param>
        /// <returns>The node, named as the set.</returns>
        /// <exception cref="FetchException">A setting is missing or has a value the meter does not have.</exception>
        public static ITreeNode ToNode(SettingSet settingSet, PAT80XSetting[] settings)
        {
            return new TreeNode(Array.ConvertAll(settings, setting => (ITreeNode)setting.Convert(settingSet)), settingSet.Name);
        }

        /// <summary>
        /// Builds the settings tree from the four settings pages.
        /// </summary>
        /// <param name="pages">The pages, in the order of <see cref="Pages"/>; null gives the meter's default settings.</param>
        /// <returns>The settings tree.</returns>
        public static ITreeNode ToTree(byte[][] pages)
        {
            ITreeNode[] sequences = new ITreeNode[SequenceCount];
            for (int i = 0; i < SequenceCount; i++)
            {
                int offset = i * SequenceSize;
                ushort tests = pages == null ? DefaultSequenceTests[i] : BitConverter.ToUInt16(pages[3], offset);
                sequences[i] = ToTestsNode(pages == null ? null : pages[3], offset + 2, tests, "Sequence " + (i + 1));
            }
            return new TreeNode(new ITreeNode[] {
                ToValuesNode(pages == null ? null : pages[0], 0, PrinterConfig, GroupNames[0]),
                ToValuesNode(pages == null ? null : pages[1], 0, MeterConfig, GroupNames[1]),
                ToTestsNode(pages == null ? null : pages[2], 0, ManualTests, GroupNames[2]),
                new TreeNode(sequences, GroupNames[3]) }, "Meter settings");
        }

        /// <summary>
        /// Builds the page of one group of the settings tree.
        /// </summary>
        /// <param name="group">The group node (named as one of <see cref="GroupNames"/>).</param>
        /// <returns>The page data.</returns>
        public static byte[] ToPage(ITreeNode group)
        {
            byte[] page = new byte[PageSize];
            if (group.Name == GroupNames[2])
            {
                WriteTests(page, 0, group);
            }
            else if (group.Name == GroupNames[3])
            {
                for (int i = 0; i < group.Children.Length; i++)
                {
                    ushort tests = WriteTests(page, i * SequenceSize + 2, group.Children[i]);
                    BitConverter.GetBytes(tests).CopyTo(page, i * SequenceSize);
                }
            }
            else
            {
                WriteValues(page, 0, group);
            }
            return page;
        }

        /// <summary>
        /// Builds the node of settings kept as consecutive words.
        /// </summary>
        private static ITreeNode ToValuesNode(byte[] page, int offset, PAT80XSetting[] settings, string name)
        {
            ITreeNode[] values = new ITreeNode[settings.Length];
            for (int i = 0; i < settings.Length; i++)
            {
                ushort code = page == null ? settings[i].DefaultCode : BitConverter.ToUInt16(page, offset + 2 * i);
                values[i] = new ValueNode(settings[i].Name, code);
            }
            return new TreeNode(values, name);
        }

        /// <summary>
        /// Builds the node of the given tests, each with its settings in its own word from offset on.
        /// </summary>
        private static ITreeNode ToTestsNode(byte[] page, int offset, ushort tests, string name)
        {
            List<ITreeNode> testNodes = new List<ITreeNode>();
            for (int i = 0; i < Tests.Length; i++)
            {
                if ((tests & (1 << i)) != 0)
                {
                    testNodes.Add(ToValuesNode(page, offset + 2 * i, TestSettings[i], Tests[i]));
                }
            }
            return new TreeNode(testNodes.ToArray(), name);
        }

        /// <summary>
        /// Writes the settings of the tests of a node, each in its own word from offset on.
        /// </summary>
        /// <returns>The tests word of the node.</returns>
        private static ushort WriteTests(byte[] page, int offset, ITreeNode testsNode)
        {
            ushort tests = 0;
            foreach (ITreeNode test in testsNode.Children)
            {
                int index = Array.IndexOf(Tests, test.Name);
                tests |= (ushort)(1 << index);
                WriteValues(page, offset + 2 * index, test);
            }
            return tests;
        }

        /// <summary>
        /// Writes the values of a node as consecutive words.
        /// </summary>
        private static void WriteValues(byte[] page, int offset, ITreeNode node)
        {
            for (int i = 0; i < node.Children.Length; i++)
            {
                BitConverter.GetBytes(((ValueNode)node.Children[i]).Value).CopyTo(page, offset + 2 * i);
            }
        }
        #endregion
    }
}
