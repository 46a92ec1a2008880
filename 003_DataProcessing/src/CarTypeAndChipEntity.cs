/*
 * Pairs a brand, by BrandID, and a car type with the chip entries listed for it, each a
 * ChipInfoList object. Every member is a property over a private backing field with no checks, so
 * any value, null or negative included, is stored as given.
 */
using System;
using System.Collections.Generic;

namespace DataProcessing
{
    /// <summary>
    /// 对应关系的实体
    /// </summary>
    public class CarTypeAndChipEntity
    {
        private int _BrandID = 0;
        public int BrandID
        {
            get { return _BrandID; }
            set { _BrandID = value; }
        }

        private string _CarType = null;
        public string CarType
        {
            get { return _CarType; }
            set { _CarType = value; }
        }

        /// <summary>
        /// Starts null rather than empty, so readers must null-check before enumerating or adding
        /// entries.
        /// </summary>
        private List<ChipInfoList> _ChipInfoList = null;

        public List<ChipInfoList> ChipInfoList
        {
            get { return _ChipInfoList; }
            set { _ChipInfoList = value; }
        }

    }
    /// <summary>
    /// Strings here default to null and numbers to 0 until set.
    /// </summary>
    public class ChipInfoList
    {

        private string _ChipType = null;
        public string ChipType
        {
            get { return _ChipType; }
            set { _ChipType = value; }
        }

        private int _AlgorithmCode = 0;
        public int AlgorithmCode
        {
            get { return _AlgorithmCode; }
            set { _AlgorithmCode = value; }
        }

        /// <summary>
        /// A byte, so only 0 to 255 fits; an unchecked cast from int keeps the low 8 bits, e.g. 300
        /// becomes 44.
        /// </summary>
        private byte _ChipCode = 0;

        public byte ChipCode
        {
            get { return _ChipCode; }
            set { _ChipCode = value; }
        }

        private string _OriginalCarChip = null;

        public string OriginalCarChip
        {
            get { return _OriginalCarChip; }
            set { _OriginalCarChip = value; }
        }

        private string _AvailableChip = null;

        public string AvailableChip
        {
            get { return _AvailableChip; }
            set { _AvailableChip = value; }
        }

        private string _Memory = null;

        public string Memory
        {
            get { return _Memory; }
            set { _Memory = value; }
        }

        private string _PIN = null;
        public string PIN
        {
            get { return _PIN; }
            set { _PIN = value; }
        }

        private string _TheYear = null;
        public string TheYear
        {
            get { return _TheYear; }
            set { _TheYear = value; }
        }

        private int _DataLength = 0;
        public int DataLength
        {
            get { return _DataLength; }
            set { _DataLength = value; }
        }

        /// <summary>
        /// Also a byte, so counts above 255 cannot be represented.
        /// </summary>
        private byte _WriteBlockNum = 0;
        public byte WriteBlockNum
        {
            get { return _WriteBlockNum; }
            set { _WriteBlockNum = value; }
        }

    }
}
