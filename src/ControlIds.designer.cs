namespace KontrUhrady {
    internal static class ControlIds {
        
        internal const int INFOBROWSERUHR_BBROWSER1 = 100;
        
        internal const int INFOKATASTER_TXTCAPTION = 100;
        
        internal const int INFOKATASTER_LISTVIEWPA = 101;
        
        internal const int INFOKATASTER_LISTVIEWCS = 102;
        
        internal const int INFODOKLADY_BBROWSER1 = 100;
    }
}
