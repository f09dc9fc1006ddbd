/// <summary>
/// Ad orientation and gender choices. Gender None is -1, so Male is 0 and Female is 1.
/// </summary>
public enum VungleAdOrientation {
    AutoRotate,
    MatchVideo
}

public enum VungleGender {
    None = -1,
    Male,
    Female
}
