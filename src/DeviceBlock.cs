/*
 * Turns a device configuration string into lists of PLC address entries, one list per memory area.
 * init splits DeviceID on '|' and reads fields 3 to 6 as the input, output, data and hold area
 * descriptions. Each description is parsed into the five state/start/count slots of a Variable,
 * and every slot is passed to check_Chbx, which appends one AT_AD per address to that area's list.
 * Callers set DeviceID before calling init and read the lists afterwards; the lists and Variables
 * are public fields that keep their contents between calls.
 */
using ATDriver_Server;
using System;
using System.Collections.Generic;

namespace Omronhostlink
{
    public class DeviceBlock
    {
        /// <summary>
        /// Needs at least seven '|'-separated fields by the time init runs; fields 0 to 2 are not
        /// read here.
        /// </summary>
        public string DeviceID;
        /// <summary>
        /// Any failure is swallowed by the catch, such as a null DeviceID, fewer than seven fields,
        /// or an area with fewer than five '^' groups. Areas are filled in the order input, data,
        /// output, hold, so a bad data field leaves the output and hold lists empty while the input
        /// list stays filled. No list is cleared, so a second call appends a second copy of every
        /// entry.
        /// </summary>
        public void init()
        {
            try
            {
                //For Digital Blocks
                string[] aDeviceID = DeviceID.Split('|');
                //For Input block
                string aInputAddress = aDeviceID[3];

                // An area field is five '^'-separated groups of state*start*count, e.g.
                // "1*100*3^0*0*0^...". The first group is read by splitting the whole field on
                // '*', so element 0 is its state and element 1 its start address.
                Memory_I.checkbox1_state = aInputAddress.Split('*')[0];
                Memory_I.checkbox2_state = aInputAddress.Split('^')[1].Split('*')[0];
                Memory_I.checkbox3_state = aInputAddress.Split('^')[2].Split('*')[0];
                Memory_I.checkbox4_state = aInputAddress.Split('^')[3].Split('*')[0];
                Memory_I.checkbox5_state = aInputAddress.Split('^')[4].Split('*')[0];

                Memory_I.start_address1 = aInputAddress.Split('*')[1];
                // Splitting the whole field on '*' leaves the first count joined to the next
                // group's state, e.g. "3^0", so it is cut at the first '^' to give "3".
                Memory_I.count1 = aInputAddress.Split('*')[2].Split('^')[0];
                // Groups two to five are isolated by '^' first, then split on '*' into state,
                // start and count.
                Memory_I.start_address2 = aInputAddress.Split('^')[1].Split('*')[1];
                Memory_I.count2 = aInputAddress.Split('^')[1].Split('*')[2];
                Memory_I.start_address3 = aInputAddress.Split('^')[2].Split('*')[1];
                Memory_I.count3 = aInputAddress.Split('^')[2].Split('*')[2];
                Memory_I.start_address4 = aInputAddress.Split('^')[3].Split('*')[1];
                Memory_I.count4 = aInputAddress.Split('^')[3].Split('*')[2];
                Memory_I.start_address5 = aInputAddress.Split('^')[4].Split('*')[1];
                Memory_I.count5 = aInputAddress.Split('^')[4].Split('*')[2];

                // All five slots are passed on; check_Chbx decides whether a slot adds entries.
                check_Chbx(Memory_I.checkbox1_state, Memory_I.start_address1, Memory_I.count1, AddBlockI);
                check_Chbx(Memory_I.checkbox2_state, Memory_I.start_address2, Memory_I.count2, AddBlockI);
                check_Chbx(Memory_I.checkbox3_state, Memory_I.start_address3, Memory_I.count3, AddBlockI);
                check_Chbx(Memory_I.checkbox4_state, Memory_I.start_address4, Memory_I.count4, AddBlockI);
                check_Chbx(Memory_I.checkbox5_state, Memory_I.start_address5, Memory_I.count5, AddBlockI);

                //For Data Block
                string aDataAddress = aDeviceID[5];

                // Same layout as the input field, taken from DeviceID field 5.
                Memory_D.checkbox1_state = aDataAddress.Split('*')[0];
                Memory_D.checkbox2_state = aDataAddress.Split('^')[1].Split('*')[0];
                Memory_D.checkbox3_state = aDataAddress.Split('^')[2].Split('*')[0];
                Memory_D.checkbox4_state = aDataAddress.Split('^')[3].Split('*')[0];
                Memory_D.checkbox5_state = aDataAddress.Split('^')[4].Split('*')[0];

                Memory_D.start_address1 = aDataAddress.Split('*')[1];
                Memory_D.count1 = aDataAddress.Split('*')[2].Split('^')[0];
                Memory_D.start_address2 = aDataAddress.Split('^')[1].Split('*')[1];
                Memory_D.count2 = aDataAddress.Split('^')[1].Split('*')[2];
                Memory_D.start_address3 = aDataAddress.Split('^')[2].Split('*')[1];
                Memory_D.count3 = aDataAddress.Split('^')[2].Split('*')[2];
                Memory_D.start_address4 = aDataAddress.Split('^')[3].Split('*')[1];
                Memory_D.count4 = aDataAddress.Split('^')[3].Split('*')[2];
                Memory_D.start_address5 = aDataAddress.Split('^')[4].Split('*')[1];
                Memory_D.count5 = aDataAddress.Split('^')[4].Split('*')[2];

                check_Chbx(Memory_D.checkbox1_state, Memory_D.start_address1, Memory_D.count1, AddBlockD);
                check_Chbx(Memory_D.checkbox2_state, Memory_D.start_address2, Memory_D.count2, AddBlockD);
                check_Chbx(Memory_D.checkbox3_state, Memory_D.start_address3, Memory_D.count3, AddBlockD);
                check_Chbx(Memory_D.checkbox4_state, Memory_D.start_address4, Memory_D.count4, AddBlockD);
                check_Chbx(Memory_D.checkbox5_state, Memory_D.start_address5, Memory_D.count5, AddBlockD);

                //For Output Block
                string aOutputAddress = aDeviceID[4];

                // Same layout, taken from DeviceID field 4.
                Memory_O.checkbox1_state = aOutputAddress.Split('*')[0];
                Memory_O.checkbox2_state = aOutputAddress.Split('^')[1].Split('*')[0];
                Memory_O.checkbox3_state = aOutputAddress.Split('^')[2].Split('*')[0];
                Memory_O.checkbox4_state = aOutputAddress.Split('^')[3].Split('*')[0];
                Memory_O.checkbox5_state = aOutputAddress.Split('^')[4].Split('*')[0];

                Memory_O.start_address1 = aOutputAddress.Split('*')[1];
                Memory_O.count1 = aOutputAddress.Split('*')[2].Split('^')[0];
                Memory_O.start_address2 = aOutputAddress.Split('^')[1].Split('*')[1];
                Memory_O.count2 = aOutputAddress.Split('^')[1].Split('*')[2];
                Memory_O.start_address3 = aOutputAddress.Split('^')[2].Split('*')[1];
                Memory_O.count3 = aOutputAddress.Split('^')[2].Split('*')[2];
                Memory_O.start_address4 = aOutputAddress.Split('^')[3].Split('*')[1];
                Memory_O.count4 = aOutputAddress.Split('^')[3].Split('*')[2];
                Memory_O.start_address5 = aOutputAddress.Split('^')[4].Split('*')[1];
                Memory_O.count5 = aOutputAddress.Split('^')[4].Split('*')[2];

                check_Chbx(Memory_O.checkbox1_state, Memory_O.start_address1, Memory_O.count1, AddBlockO);
                check_Chbx(Memory_O.checkbox2_state, Memory_O.start_address2, Memory_O.count2, AddBlockO);
                check_Chbx(Memory_O.checkbox3_state, Memory_O.start_address3, Memory_O.count3, AddBlockO);
                check_Chbx(Memory_O.checkbox4_state, Memory_O.start_address4, Memory_O.count4, AddBlockO);
                check_Chbx(Memory_O.checkbox5_state, Memory_O.start_address5, Memory_O.count5, AddBlockO);

                //For Hold Block
                string aHoldAddress = aDeviceID[6];

                // Same layout, taken from DeviceID field 6.
                Memory_H.checkbox1_state = aHoldAddress.Split('*')[0];
                Memory_H.checkbox2_state = aHoldAddress.Split('^')[1].Split('*')[0];
                Memory_H.checkbox3_state = aHoldAddress.Split('^')[2].Split('*')[0];
                Memory_H.checkbox4_state = aHoldAddress.Split('^')[3].Split('*')[0];
                Memory_H.checkbox5_state = aHoldAddress.Split('^')[4].Split('*')[0];

                Memory_H.start_address1 = aHoldAddress.Split('*')[1];
                Memory_H.count1 = aHoldAddress.Split('*')[2].Split('^')[0];
                Memory_H.start_address2 = aHoldAddress.Split('^')[1].Split('*')[1];
                Memory_H.count2 = aHoldAddress.Split('^')[1].Split('*')[2];
                Memory_H.start_address3 = aHoldAddress.Split('^')[2].Split('*')[1];
                Memory_H.count3 = aHoldAddress.Split('^')[2].Split('*')[2];
                Memory_H.start_address4 = aHoldAddress.Split('^')[3].Split('*')[1];
                Memory_H.count4 = aHoldAddress.Split('^')[3].Split('*')[2];
                Memory_H.start_address5 = aHoldAddress.Split('^')[4].Split('*')[1];
                Memory_H.count5 = aHoldAddress.Split('^')[4].Split('*')[2];

                check_Chbx(Memory_H.checkbox1_state, Memory_H.start_address1, Memory_H.count1, AddBlockH);
                check_Chbx(Memory_H.checkbox2_state, Memory_H.start_address2, Memory_H.count2, AddBlockH);
                check_Chbx(Memory_H.checkbox3_state, Memory_H.start_address3, Memory_H.count3, AddBlockH);
                check_Chbx(Memory_H.checkbox4_state, Memory_H.start_address4, Memory_H.count4, AddBlockH);
                check_Chbx(Memory_H.checkbox5_state, Memory_H.start_address5, Memory_H.count5, AddBlockH);

            }
            catch (Exception) { }
        }
        /// <summary>
        /// Appends one AT_AD per address to Block only when chbx is exactly "1" and neither string
        /// is empty. For example, start "100" with count "3" gives PLCAddress values "100", "101"
        /// and "102", each with an empty Value, and a count of zero or less adds nothing. Text that
        /// is not a number in the short range makes Convert.ToInt16 throw; the catch swallows this
        /// and keeps any entries already added. The sum is computed as an int, so start 32767 with
        /// count 2 gives "32767" and "32768".
        /// </summary>
        public void check_Chbx(string chbx, string start_address, string count, List<AT_AD> Block)
        {
            try
            {
                if (chbx == "1")
                {
                    if (start_address != "" && count != "")
                    {
                        for (int i = 0; i < Convert.ToInt16(count); i++)
                        {
                            AT_AD _tag_AD = new AT_AD();
                            _tag_AD.PLCAddress = Convert.ToString(i + Convert.ToInt16(start_address));
                            _tag_AD.Value = "";
                            Block.Add(_tag_AD);
                        }

                    }
                }
            }
            catch (Exception) { }
        }
        public List<AT_AD> AddBlock = new List<AT_AD>();
        /// <summary>
        /// Filled from DeviceID field 3; AddBlockO, AddBlockD and AddBlockH hold the entries from
        /// fields 4, 5 and 6.
        /// </summary>
        public List<AT_AD> AddBlockI = new List<AT_AD>();
        public List<AT_AD> AddBlockO = new List<AT_AD>();
        public List<AT_AD> AddBlockD = new List<AT_AD>();
        public List<AT_AD> AddBlockH = new List<AT_AD>();
        public List<Read_Input> AddBlockInput = new List<Read_Input>();
        /// <summary>
        /// Keeps the raw parsed strings of each area after init.
        /// </summary>
        public Variable Memory_I = new Variable();
        public Variable Memory_O = new Variable();
        public Variable Memory_D = new Variable();
        public Variable Memory_H = new Variable();
    }
    /// <summary>
    /// One PLC address as a decimal string, paired with its value.
    /// </summary>
    public class AT_AD
    {
        public string PLCAddress;
        public string Value;
    }
    /// <summary>
    /// The five slots of one area, all kept as unparsed text; check_Chbx turns a slot on only when
    /// its state is "1".
    /// </summary>
    public class Variable
    {
        public string start_address1;
        public string start_address2;
        public string start_address3;
        public string start_address4;
        public string start_address5;
        public string count1;
        public string count2;
        public string count3;
        public string count4;
        public string count5;
        public string checkbox1_state;
        public string checkbox2_state;
        public string checkbox3_state;
        public string checkbox4_state;
        public string checkbox5_state;
    }
    /// <summary>
    /// The same five start/count pairs as Variable, held as shorts and without the state fields.
    /// </summary>
    public class ConvertInt
    {
        public short start_address1;
        public short start_address2;
        public short start_address3;
        public short start_address4;
        public short start_address5;
        public short count1;
        public short count2;
        public short count3;
        public short count4;
        public short count5;
    }

    /// <summary>
    /// Pairs an input address string with its value string.
    /// </summary>
    public class Read_Input
    {
        public string InputAddress;
        public string Value_Input;
    }
}
