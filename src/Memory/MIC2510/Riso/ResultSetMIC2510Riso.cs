/*
 * Parses a MIC2510 Riso record into per-pair results and wraps them in a cable object chosen by
 * the wire configuration. The two-wire case (Wires 0) reads one 48-byte pair record followed by
 * optional characteristic points. Every other configuration reads consecutive 48-byte records, one
 * per wire pair, and gives each pair a result ID spaced 30 apart.
 */
using Telbetor.Language;
using System;

namespace Telbetor.Memory.MIC2510.Riso
{
    using Common = Telbetor.Memory.Common;

    //##ModelId=46F43F63031B
    internal class ResultSetMIC2510Riso : Common.ResultSet
    {
        public RisoWiresMIC2510 Wires;
        public RisoCableMIC2510 Cable;
        /// <summary>
        /// Pair counts indexed by the numeric Wires value. Index 0 is never read, because the
        /// two-wire path builds its single pair itself and returns first.
        /// </summary>
        internal static readonly int[] WiresCountMIC2510 = new int[] { 0, 3, 6, 10, 3, 4, 5 };
        /// <summary>
        /// Bytes per pair record; it is also the offset at which the two-wire characteristic points
        /// start.
        /// </summary>
        internal static readonly int RisoResultSize = 48;
        //##ModelId=46F4473D012B
        public ResultSetMIC2510Riso(byte[] data, int timeStamp, string softwareVersion, bool autoIso, RisoWiresMIC2510 wires, int characteristicPointsCount)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            this.Wires = wires;

            RisoWiresPairMIC2510[] pairs;
            // Stride between the result IDs of consecutive pairs; it is also passed on to every
            // cable constructor.
            int pairsDataSize = 30;
            if (this.Wires == 0)
            {
                MeasurementPoint[] characteristicPoints = null;
                // Points follow the pair record back to back, so data must hold 48 + count *
                // MeasurementPoint.DataSize bytes, or Array.Copy throws.
                if (characteristicPointsCount > 0)
                {
                    characteristicPoints = new MeasurementPoint[characteristicPointsCount];
                    byte[] measPointData = new byte[MeasurementPoint.DataSize];
                    for (int i = 0; i < characteristicPointsCount; ++i)
                    {
                        Array.Copy(data, RisoResultSize + i * MeasurementPoint.DataSize, measPointData, 0, MeasurementPoint.DataSize);
                        characteristicPoints[i] = new MeasurementPoint(measPointData);
                    }
                }

                byte[] singlePairData = new byte[RisoResultSize];
                Array.Copy(data, 0, singlePairData, 0, singlePairData.Length);

                pairs = new RisoWiresPairMIC2510[1];
                pairs[0] = new RisoWiresPairMIC2510(singlePairData, ResultID.MIC2510_RISO_RISO);
                Cable = new RisoCable2WiresMIC2510((RisoWiresPairMIC2510[])pairs, characteristicPoints, pairsDataSize);
                return;
            }

            // A Wires value beyond the table's seven entries makes this lookup throw.
            int pairsCount = WiresCountMIC2510[(int)Wires];
            pairs = new RisoWiresPairMIC2510[pairsCount];
            byte[][] pairData = new byte[pairsCount][];
            for (int i = 0; i < pairsCount; i++)
            {
                pairData[i] = new byte[RisoResultSize];
                Array.Copy(data, i * RisoResultSize, pairData[i], 0, pairData[i].Length);
                // Pair i gets ID 16151 + 30 * i, so the third pair (i = 2) gets 16211. Data must
                // hold pairsCount * 48 bytes.
                pairs[i] = new RisoWiresPairMIC2510(pairData[i], (ResultID)(16151 + i * pairsDataSize));
            }

            // A Wires value not matched here leaves Cable null.
            switch (this.Wires)
            {
                case RisoWiresMIC2510.ISO2500_3WIRE:
                    Cable = new RisoCableISO3WiresMIC2510((RisoWiresPairMIC2510[])pairs, pairsDataSize);
                    break;
                case RisoWiresMIC2510.ISO2500_4WIRE:
                    Cable = new RisoCableISO4WiresMIC2510((RisoWiresPairMIC2510[])pairs, pairsDataSize);
                    break;
                case RisoWiresMIC2510.ISO2500_5WIRE:
                    Cable = new RisoCableISO5WiresMIC2510((RisoWiresPairMIC2510[])pairs, pairsDataSize);
                    break;
                case RisoWiresMIC2510.GROUNDED_ISO2500_3WIRE:
                    Cable = new RisoGroundedCableISO3WiresMIC2510((RisoWiresPairMIC2510[])pairs, pairsDataSize);
                    break;
                case RisoWiresMIC2510.GROUNDED_ISO2500_4WIRE:
                    Cable = new RisoGroundedCableISO4WiresMIC2510((RisoWiresPairMIC2510[])pairs, pairsDataSize);
                    break;
                case RisoWiresMIC2510.GROUNDED_ISO2500_5WIRE:
                    Cable = new RisoGroundedCableISO5WiresMIC2510((RisoWiresPairMIC2510[])pairs, pairsDataSize);
                    break;
            }
        }
    }
}
