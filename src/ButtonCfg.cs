/// <summary>
/// Maps twenty input buttons to the integer codes 0 to 19: the fourteen fire buttons take 0 to 13,
/// then the four d-pad directions and the two d-pad axes take 14 to 19.
/// </summary>
public class ButtonConfig {
    public enum ButtonCfg {
        Fire1 = 0,
        Fire2 = 1,
        Fire3 = 2,
        Fire4 = 3,
        Fire5 = 4,
        Fire6 = 5,
        Fire7 = 6,
        Fire8 = 7,
        Fire9 = 8,
        Fire10 = 9,
        Fire11 = 10,
        Fire12 = 11,
        Fire13 = 12,
        Fire14 = 13,
        DpadLeft = 14,
        DpadRight = 15,
        DpadUp = 16,
        DpadDown = 17,
        DpadX = 18,
        DpadY = 19,
    }
}
