namespace SyreVan.GridPhone.PhoneBookAccessProfile;
public class PhoneBookContact
{
    public string Name { get; set; }
    public string Number { get; set; }
    public override string ToString() => Name + ": " + Number;
}
