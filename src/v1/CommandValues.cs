/*
 * Command objects that open an identified session, send one write command and close the session.
 * SimpleCommandValue sends a fixed string, CNTCommandValue packs caller-supplied bytes into a hex
 * mask, and ELPLCommandValue sends CMDCT with its relN.
 */
using static ce308.Prot;
using ZALTETRA;
using System;
using ZALTETRA.Command;
namespace v1
{
    class SimpleCommandValue : CommandValue
    {
        string param;
        public SimpleCommandValue(int itemID, int captionID, string param) : base(itemID, captionID)
        {
            this.param = param;
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            dll.OpenSesWhithIdentif(Session, false);

            dll.Write(param);
            dll.CloseSes();
        }
    }

    class CNTCommandValue : CommandValue
    {
        string param;
        int EnaClrEnVal;
        public CNTCommandValue(int itemID, int captionID, string param, int EnaClrEnVal) : base(itemID, captionID)
        {
            this.param = param;
            this.EnaClrEnVal = EnaClrEnVal;
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            dll.OpenSesWhithIdentif(Session, false);
            // pValue->pValue is read as bytes: mode 1 reads the first five and mode 2 the first
            // seven.
            byte* pb = (byte*)pValue->pValue;
            Byte[] bits = { 0, 0, 0, 0, 0, 0, 0, 0 };

            for (int i = 0; i < 7; i++)
            {
                bits[i] = 0;
                // Mode 1 copies bytes 0-4 into slots 0-4. Mode 2 copies bytes 0-5 into slots 0-5,
                // leaves slot 6 at 0 and puts byte 6 into slot 7. Any other mode leaves all eight
                // slots at 0.
                switch (EnaClrEnVal)
                {
                    case 1:
                        {// 0 вообще нельзя.
                            if (i < 5) bits[i] = pb[i];
                            break;
                        }
                    case 2:
                        {
                            if (i < 6) bits[i] = pb[i];

                            bits[7] = pb[6];
                            break;
                        }
                }
            }

            UInt64 mask = ZALTETRA.Tools.BitsToInt(bits);

            // The mask follows param in uppercase hex, so a mask of 31 is sent as param(1F).
            string sVal = String.Format("{0}({1:X})", param, mask);

            dll.Write(sVal);

            dll.CloseSes();
        }
    }

    class ELPLCommandValue : CommandValue
    {
        public int relN;
        public ELPLCommandValue(int itemID, int captionID, int relN) : base(itemID, captionID)
        {
            this.relN = relN;
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            dll.OpenSesWhithIdentif(Session, false);
            // relN is formatted in hex, so relN 10 is sent as CMDCT(A).
            string sVal = String.Format("CMDCT({0:X})", relN);


            dll.Write(sVal);

            dll.CloseSes();
        }
    }


}
