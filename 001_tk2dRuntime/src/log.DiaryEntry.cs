/// <summary>
/// Holds one diary log: an ID plus title, subtitle and text keys. The id-only constructor builds
/// them as "#log_{id}_title", "_owner" and "_text", so id 3 gives "#log_3_title". Only the text is
/// localized; it is wrapped at 65 on first read and cached along with its line count.
/// </summary>
public class log {

    public int ID;
    private string _message;
    private paragraph thePara;
    public log(int id)
        : this(id, string.Format("#log_{0}_title", id), string.Format("#log_{0}_owner", id), string.Format("#log_{0}_text", id))
    {
    }

    public log(int id, string title, string subtitle, string text) {
        ID = id;
        Title = title;
        Subtitle = subtitle;
        Message = text;
    }

    public string Title { get; private set; }
    public string Subtitle { get; private set; }
    public string Message
    {
        get
        {
            if (thePara == null)
            {
                thePara = utils.makeParagraph(localization.GetPhrase(_message), 65);
            }
            return thePara.theParagraph;
        }
        private set { _message = value; }
    }
    public int Lines
    {
        get
        {
            if (thePara == null)
            {
                thePara = utils.makeParagraph(Message, 65);
            }
            return thePara.numberOfLines;
        }
    }
}
