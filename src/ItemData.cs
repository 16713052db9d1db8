/// <summary>
/// Catalogue record for one shop entry: name, price in chaos stars, description, sprite name, a
/// type string matching one of the three constants, and store codes that default to empty strings.
/// </summary>
public class ItemData
{
    public const string TYPE_ITEM = "typeItem";

    public const string TYPE_IN_APP = "typeInApp";

    public const string TYPE_DECORATIVE = "typeDecorative";

    public string name;

    public int stars;

    public string description;

    public string sprite;

    public string type;

    public string inAppCode;

    public string androidCode;

    public ItemData(string pName, string desc, int pStars, string pSprite, string ptype, string inApp = "", string android = "")
    {
        this.name = pName;
        this.description = desc;
        this.stars = pStars;
        this.sprite = pSprite;
        this.type = ptype;
        this.inAppCode = inApp;
        this.androidCode = android;
    }
}
