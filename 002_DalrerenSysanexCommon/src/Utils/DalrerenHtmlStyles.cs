/*
 * Builds the LINQ to XML elements for an HTML page head: a web-font stylesheet link, Bootstrap CSS
 * and JavaScript, jQuery, Chart.js and an inline style block. Each property getter creates a new
 * XElement on every read, so callers can place them in separate documents, and changing one never
 * alters another. GetDalrerenHeads returns the full list for callers to insert into their own
 * head. DalrerenHead wraps only the font link, the Bootstrap CSS and the style block, with no
 * scripts.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Utils
{
    public static class DalrerenHtmlStyles
    {
        /// <summary>
        /// Order matters on the page. jQuery comes before the Bootstrap script, because Bootstrap's
        /// JavaScript needs jQuery loaded first. The inline style comes last, so its rules follow
        /// the Bootstrap stylesheet and win ties of equal specificity.
        /// </summary>
        public static List<XElement> GetDalrerenHeads()
        {
            return [
                DalrerenGoogleFontStyleLink,
                DalrerenBootstrapLink,
                DalrerenJQueryLink,
                DalrerenChartsLink,
                DalrerenBootstrapJSLink,
                DalrerenStyle,
            ];
        }
        public static XElement DalrerenGoogleFontStyleLink
        {
            get {
                return
                    new XElement("link",
                        new XAttribute("href", "https://fonts.googleapis.com/css?family=Open+Sans:300italic,400italic,400,300,600,700"),
                        new XAttribute("rel", "stylesheet"),
                        new XAttribute("type", "text/css"));
            }
        }

        public static XElement DalrerenBootstrapLink
        {
            get {
                return
                    new XElement("link",
                        new XAttribute("href", "https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/css/bootstrap.min.css"),
                        new XAttribute("rel", "stylesheet"),
                        new XAttribute("type", "text/css"));
                }
        }
        public static XElement DalrerenBootstrapJSLink
        {
            get {
                // The empty string content makes the element serialize as an open and close tag
                // pair, as in the other script getters. A self-closing script tag is not treated
                // as closed by HTML parsers.
                return
                new XElement("script",
                    new XAttribute("src", "https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/js/bootstrap.min.js"),"");
            }
        }
        public static XElement DalrerenChartsLink
        {
            get {
                return
                new XElement("script",
                    new XAttribute("src", "https://cdnjs.cloudflare.com/ajax/libs/Chart.js/2.7.3/Chart.bundle.js"),"");
            }
        }
        public static XElement DalrerenJQueryLink
        {
            get {
                return
                new XElement("script",
                    new XAttribute("src", "https://ajax.googleapis.com/ajax/libs/jquery/3.3.1/jquery.min.js"),"");
            }
        }
        public static XElement DalrerenStyle
        {
            get {
                // The CSS sets Open Sans with fallbacks on text elements, colours the level-one
                // and level-three headings, pads the body, and gives table cells grey borders with
                // body rows alternating white and light grey.
                return
                    new XElement("style", @"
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
");
                }
            }
        public static XElement DalrerenHead
        {
            get {
                return
                    new XElement("head",
                        DalrerenGoogleFontStyleLink,
                        DalrerenBootstrapLink,
                        DalrerenStyle);
            }
        }
    }
}
