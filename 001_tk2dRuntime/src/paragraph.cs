/// <summary>
/// Text wrapped by utils.makeParagraph, with its line count.
/// </summary>
public class paragraph
{
    public string theParagraph;
    public int numberOfLines;
}
