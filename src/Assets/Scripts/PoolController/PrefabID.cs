/// <summary>
/// Bundles a prefab's descriptive enums and packs them into one int ID, each shifted to its own bit
/// offset: Country at 0, Material 3, CornerType 10, RelationType 12, SideType 19, ElementType 21,
/// Variator 27, and the decor flag at 30.
/// </summary>
public class PrefabID
    {
        public Countries Country;
        public Materials Material;
        public CornerTypes CornerType;
        public Block.RelationType RelationType;
        public SideTypes SideType;
        public ElementTypes ElementType;
        public ushort Variator;
        short isDecore = 0;
        public bool IsDecore 
        {
            get { return isDecore == 1; }
            set { isDecore = (short)(value ? 1 : 0); }
        }
        public int ID 
        { 
            get 
            { 
                return (byte)Country | ((short)Material <<3) | ((short)CornerType<<10) | (((short)RelationType) << 12) | ((short)SideType << 19) | ((short)ElementType << 21)
                    | (Variator<<27) | isDecore<<30;
            } 
        }
    }
