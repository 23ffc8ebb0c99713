/// <summary>
/// Material skins recolour one ball; Model skins swap between three coloured models.
/// </summary>
public enum SkinType
{
    Material,
    Model,
}
