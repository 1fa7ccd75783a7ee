/// <summary>
/// Empty base type for the data given to a view's Setup; callers may pass null.
/// </summary>
public class ViewParams
{

}
