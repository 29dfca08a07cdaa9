/// <summary>
/// The ad network for each slot, as the server's adType_index answers it; an empty field takes
/// each slot's default network.
/// </summary>
public class AdTypeData
{
    public string banner_type;
    public string inst_type;
    public string videoad_type;
    public string nativead_type;
    public string dialogad_type;
    public string wall_type;
}
