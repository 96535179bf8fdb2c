namespace RewiredConsts {
    public static class CustomController {
        public static class TouchControllerDebug {
            public const int sourceId = 0;
            public const string name = "TouchControllerDebug";
            public static readonly System.Guid typeGuid = new System.Guid("117ae99a-c452-4874-aee3-1d1e3cc5a704");

            public static class Axis { 
                 /// <summary>
                 /// AxisHorizontalTouch
                 /// Element Identifier: 15
                 /// </summary>
                 public const int AxisHorizontalTouch = 15;
             
                 /// <summary>
                 /// AxisVerticalTouch
                 /// Element Identifier: 16
                 /// </summary>
                 public const int AxisVerticalTouch = 16;
             
            }

        
            public static class Button { 
                 /// <summary>
                 /// ButtonA
                 /// Element Identifier: 7
                 /// </summary>
                 public const int ButtonA = 7;
             
                 /// <summary>
                 /// ButtonB
                 /// Element Identifier: 8
                 /// </summary>
                 public const int ButtonB = 8;
             
                 /// <summary>
                 /// ButtonY
                 /// Element Identifier: 9
                 /// </summary>
                 public const int ButtonY = 9;
             
                 /// <summary>
                 /// ButtonLeft
                 /// Element Identifier: 10
                 /// </summary>
                 public const int ButtonLeft = 10;
             
                 /// <summary>
                 /// ButtonRight
                 /// Element Identifier: 11
                 /// </summary>
                 public const int ButtonRight = 11;
             
                 /// <summary>
                 /// ButtonUp
                 /// Element Identifier: 12
                 /// </summary>
                 public const int ButtonUp = 12;
             
                 /// <summary>
                 /// ButtonDown
                 /// Element Identifier: 13
                 /// </summary>
                 public const int ButtonDown = 13;
             
                 /// <summary>
                 /// ButtonAttack
                 /// Element Identifier: 14
                 /// </summary>
                 public const int ButtonAttack = 14;
             
            }
        
        }
    }
}
