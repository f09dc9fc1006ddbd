/// <summary>
/// Four drive layouts numbered 1 to 4, so the default value 0 names none of them.
/// </summary>
public enum CarTypeForAsistance {
    RearWheelDrive = 1,
    FrontWheelDrive,
    Offroader,
    AllWheelDrive
}
