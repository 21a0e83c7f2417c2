/// <summary>
/// Holds a fixed block of 35 integer values, each paired with the Time.time of the last local
/// change to it. SetData writes a value and refreshes its timestamp only for a local update that
/// actually changes it. CopyTo pushes every value through the target's own SetData. Write emits all
/// 35 timestamps and then all 35 values. Read consumes the same layout but discards the timestamps,
/// so a freshly read instance has zero times.
/// </summary>
public class CustomPawnData
    {
        public CustomPawnData() {}
        public const int CustomPawnDataCount = 35;
        public float[]  LastUpdatedTime = new float[CustomPawnDataCount];

        public void SetData(int inData, int inIndex, bool LocalUpdate = true)
        {
            // Remote writes (LocalUpdate false) and writes of an equal value leave the timestamp
            // alone, so it marks only real local edits.
            if (LocalUpdate && Data[inIndex] != inData)
            {
                LastUpdatedTime[inIndex] = UnityEngine.Time.time;
            }

   
            Data[inIndex] = inData;
        }

		public void SetData_IndexFirst(int inData, int inIndex, bool LocalUpdate)
		{
            SetData(inIndex, inData, LocalUpdate) ;
		}

        public override bool Equals(object obj)
        {
            if (obj == null || base.GetType() != obj.GetType())
                return false;

            CustomPawnData other = (CustomPawnData)obj;
            for (int i = 0; i < CustomPawnDataCount; ++i)
            {
                if (other.Data[i] != Data[i])
                {
                    return false;
                }                
            }
            return true;
        }

        public void CopyTo(CustomPawnData target)
        {
            for (int i = 0; i < Data.Length; ++i)
            {
                // Going through SetData with LocalUpdate true means only the entries whose value
                // differs in the target get a new timestamp there.
                target.SetData(Data[i], i, true);
            }
        }

        public int GetData(int inIndex)
        {
            return Data[inIndex];
        }

        public void Write(System.IO.BinaryWriter writer)
        {
            for (int i = 0; i < CustomPawnDataCount; ++i)
            {
                writer.Write(LastUpdatedTime[i]);
            }

            for (int i = 0; i < CustomPawnDataCount; ++i)
            {
                writer.Write(Data[i]);
            }
        }

        public static CustomPawnData Read(System.IO.BinaryReader reader)
        {
            CustomPawnData cd = new CustomPawnData();
            for (int i = 0; i < CustomPawnDataCount; ++i)
            {
                reader.ReadSingle();
            }

            for (int i = 0; i < CustomPawnDataCount; ++i)
            {
                cd.Data[i] = reader.ReadInt32();
            }
            return cd;
        }

        private int[] Data = new int[CustomPawnDataCount];
    }
