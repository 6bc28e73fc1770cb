/*
 * Builds an HTML document as text through chained calls, each returning the same instance.
 * Elements opened with BeginClosure and its wrappers are pushed on a stack and closed in reverse
 * order by EndClosure, so Begin and End calls must pair like nested tags. The stack depth also
 * sets indentation: Append(string), and through it every line-based method, prefixes three spaces
 * per open element. AppendX and AppendLineX first rewrite the goose and space tokens into a double
 * quote and a non-breaking space.
 */
using System.Text;

namespace Dalreren.Sysanex.Common.Utils;

public class HtmlStringBuilder
{
    /// <summary>
    /// Holds the names of the currently open elements, and its Count is the indentation depth.
    /// Calling EndClosure while it is empty throws InvalidOperationException from Stack.Pop.
    /// </summary>
    private readonly Stack<string> closureStack = new();
    private readonly StringBuilder stringBuilder = new();
    /// <summary>
    /// Head markup with external stylesheet references and a style block; AppendStyles writes it
    /// verbatim, without indentation.
    /// </summary>
    private const string STYLES = @"
<link href=""https://fonts.googleapis.com/css?family=Open+Sans:300italic,400italic,400,300,600,700"" rel=""stylesheet"" type=""text/css"" /> 
<link href = 'https://www.vendor-site.example/corporate/templates/corporate/bootstrap.css' rel='stylesheet' type='text/css'/>
<style>
@media all
{
    h1, h2, h3, h4, h5, h6,
    div, span, p, ul, li, ul, ol { font-family: Open Sans, Arial, Helvetica, sans-serif; line-height: 100% !important; }
    pre { font-family: Open Sans, Arial, Helvetica, sans-serif; }
    .container { background-color: white; }

    h1
    {
        color: #0082c4;}
    h2 {
        color: #333;}
    h3 {
        color: #0082c4; font-size: 20px; margin-top: 2em;}
        body { padding: 2em;
    }
    table {
        max-width: 100%;
        background-color: transparent;
        font-size: 15px;
    }
    table td, table th {
        vertical-align: top;
        padding: .5em;
        border: 1px solid #ddd;
    }
    table tr:nth-of-type(odd) {
        background-color: #fff;
    }
    tbody tr:nth-child(odd) {
        background: #f6f6f6;
    }
}
</style>
";
    /// <summary>
    /// Default tokens for PrepString; the parameterless constructor keeps these, and the other
    /// constructor replaces both.
    /// </summary>
    private readonly string space = "_";
    private readonly string goose = "#";


    public HtmlStringBuilder(string space, string goose)
    {
        this.space = space;
        this.goose = goose;

    }

    public HtmlStringBuilder()
    {
    }

    public override string ToString()
    {
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Returns the live buffer, so changes made through it show up in later ToString results.
    /// </summary>
    public StringBuilder ToStringBuilder()
    {
        return stringBuilder;
    }

    /// <summary>
    /// Adds one &amp;nbsp; for each character short of width, so "ab" with width 5 gains three; a
    /// string already at or past width is unchanged. It writes straight to the buffer without
    /// indentation.
    /// </summary>
    public HtmlStringBuilder AppendPadRight(string s, int width)
    {
        var temp = s;
        for (int i = s.Length; i < width; i++)
        {
            temp = temp + "&nbsp;";
        }
        stringBuilder.Append(temp);
        return this;
    }
    public HtmlStringBuilder AppendH1(string txt, string? id = null, string? clazz = null, string? style = null)
    {
        return AppendClosure("h1", txt, id, clazz, style);
    }
    public HtmlStringBuilder AppendH2(string txt, string? id = null, string? clazz = null, string? style = null)
    {
        return AppendClosure("h2", txt, id, clazz, style);
    }
    public HtmlStringBuilder AppendH3(string txt, string? id = null, string? clazz = null, string? style = null)
    {
        return AppendClosure("h3", txt, id, clazz, style);
    }
    public HtmlStringBuilder AppendH4(string txt, string? id = null, string? clazz = null, string? style = null)
    {
        return AppendClosure("h4", txt, id, clazz, style);
    }
    public HtmlStringBuilder AppendP(string txt, string? id = null, string? clazz = null, string? style = null)
    {
        return AppendClosure("p", txt, id, clazz, style);
    }
    public HtmlStringBuilder BeginP(string? id = null, string? clazz = null, string? style = null)
    {
        return BeginClosure("p", id, clazz, style);
    }

    public HtmlStringBuilder EndP()
    {
        return EndClosure();
    }

    /// <summary>
    /// Writes count &amp;nbsp; entities directly with no indentation; a count of 0 adds nothing.
    /// </summary>
    public HtmlStringBuilder AppendSpace(uint count = 1)
    {
        for (uint i = 0; i < count; i++)
        {
            stringBuilder.Append("&nbsp;");
        }

        return this;
    }

    /// <summary>
    /// Emits the whole element on one line at the current depth without touching the stack.
    /// Attributes appear only for non-null arguments, in id, class, style order, and txt and the
    /// attribute values are inserted as given.
    /// </summary>
    public HtmlStringBuilder AppendClosure(string closure, string txt, string? id = null, string? clazz = null, string? style = null)
    {
        var ss = "<" + closure;
        if (id != null)
        {
            ss = ss + " id=\"" + id + "\"";
        }
        if (clazz != null)
        {
            ss = ss + " class=\"" + clazz + "\"";
        }
        if (style != null)
        {
            ss = ss + " style=\"" + style + "\"";
        }
        ss = ss + ">" + txt + "</" + closure + ">";
        AppendLine(ss);
        return this;
    }

    public HtmlStringBuilder BeginClosure(string closure, string? id = null, string? clazz = null, string? style = null)
    {
        var ss = "<" + closure;
        if (id != null)
        {
            ss = ss + " id=\"" + id + "\"";
        }
        if (clazz != null)
        {
            ss = ss + " class=\"" + clazz + "\"";
        }
        if (style != null)
        {
            ss = ss + " style=\"" + style + "\"";
        }
        ss = ss + ">";
        // The opening tag is written before the push, so it sits at the outer depth and its
        // content goes three spaces deeper.
        AppendLine(ss);
        closureStack.Push(closure);
        return this;
    }
    public HtmlStringBuilder EndClosure()
    {
        // Popping before writing puts the closing tag at the same depth as its opening tag.
        var closure = closureStack.Pop();
        return AppendLine("</" + closure + ">");
    }

    public HtmlStringBuilder BeginHtml(string? id = null, string? clazz = null, string? style = null)
    {
        return BeginClosure("html", id, clazz, style);
    }
    public HtmlStringBuilder EndHtml()
    {
        return EndClosure();
    }

    public HtmlStringBuilder BeginBody(string? id = null, string? clazz = null, string? style = null)
    {
        return BeginClosure("body", id, clazz, style);
    }
    public HtmlStringBuilder EndBody()
    {
        return EndClosure();
    }
    public HtmlStringBuilder BeginHead()
    {
        return BeginClosure("head");
    }
    public HtmlStringBuilder EndHead()
    {
        return EndClosure();
    }

    public HtmlStringBuilder AppendMetaCharsetUTF8()
    {
        return AppendMetaCharset("UTF-8");
    }
    public HtmlStringBuilder AppendMetaCharset(string charSet)
    {
        return AppendLine("<meta charset=\"" + charSet + "\">");
    }

    public HtmlStringBuilder BeginPre()
    {
        // Opens a p element whose style attribute sets a monospace font.
        return BeginP(null, null, "font-family:'Lucida Console', monospace");
    }
    public HtmlStringBuilder EndPre()
    {
        return EndP();
    }
    private string PrepString(string s)
    {
        // Goose is replaced before space; with the defaults, "a_b#" becomes a&nbsp;b followed by a
        // double quote.
        return s.Replace(goose, "\"").Replace(space, "&nbsp;");
    }
    /// <summary>
    /// Copies the builder's text as is, without the depth prefix.
    /// </summary>
    public HtmlStringBuilder Append(StringBuilder builder)
    {
        stringBuilder.Append(builder);
        return this;
    }
    public HtmlStringBuilder Append(HtmlStringBuilder builder)
    {
        return Append(builder.stringBuilder);
    }
/// <summary>
/// Append with pre/post processing
/// </summary>
/// <param name="s"></param>
/// <returns></returns>
    public HtmlStringBuilder AppendX(string s)
    {
        return Append(PrepString(s));
    }

    /// <summary>
    /// Append including features of this class
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public HtmlStringBuilder Append(string s)
    {
        // The prefix goes only before the start of s, so with two open elements a line gets six
        // spaces, but later lines inside a multi-line s get none.
        int numClosures = closureStack.Count;
        stringBuilder.Append(new string(' ', 3 * numClosures) + s);
        return this;
    }
    public HtmlStringBuilder AppendLineX(string s)
    {
        return AppendLine(PrepString(s));
    }
    public HtmlStringBuilder AppendLine(string s)
    {
        return Append(s + Environment.NewLine);
    }

    public HtmlStringBuilder AppendStyles()
    {
        // Uses the underlying StringBuilder directly, bypassing the depth prefix.
        stringBuilder.AppendLine(STYLES);
        return this;
    }
}
