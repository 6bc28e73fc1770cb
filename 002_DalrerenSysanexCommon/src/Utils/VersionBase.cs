/*
 * Models a module's version as major, minor and patch numbers with an optional tag and a release
 * state, plus lists of version notes and third-party library notes that render to HTML. A subclass
 * sets the module name and description and calls AddVersionNotes for each release. Any note whose
 * version compares higher than the current one replaces the version, date and state, so the object
 * ends up describing the newest note. The HTML methods wrap the rendered parts between a head
 * holding the STYLES markup and a closing html tag.
 */
using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Utils
{
    public class VersionBase : IComparable<VersionBase>
    {
        #region types

        /// <summary>
        /// Raw head markup for the notes pages. It matches DalrerenHtmlStyles.DalrerenStyle.
        /// </summary>
        const string STYLES =
@"
<link href=""https://fonts.googleapis.com/css?family=Open+Sans:300italic,400italic,400,300,600,700"" rel=""stylesheet"" type=""text/css"" /> 
<link href = 'https://www.styles.example/corporate/templates/corporate/bootstrap.css' rel='stylesheet' type='text/css'/>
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
}}
</style>
";

        /// <summary>
        /// VersionStateString indexes a five-character string by the enum value, so reordering or
        /// adding states shifts the symbols.
        /// </summary>
        public enum VersionState
        {
            ALPHA, BETA, DEBUG, RELEASE, VERIFIED,
        }

        public class VersionNotes
        {
            public string Version
            {
                get;set;
            }
            public DateTime Date
            {
                get;set;
            }
            public VersionState State
            {
                get;set;
            } = VersionState.DEBUG;
            public string Notes
            {
                get;set;
            }

            public string Author
            {
                get;set;
            }

            public string AuthorEmail
            {
                get;set;
            }

            /// <summary>
            /// Parses plain text. The first trimmed line starting with Version supplies the text
            /// after its first space as Version, and every other non-blank line becomes a list
            /// item. For example, "Version 1.2.0\nFixed crash\n\nAdded export" gives Version
            /// "1.2.0" and Notes holding two &lt;li&gt; lines inside &lt;ul&gt;. Date is not parsed
            /// and stays at its default, and null input leaves Version and Notes null.
            /// </summary>
            public VersionNotes(String versionAndNotesAsTxt = null)
            {
                if( versionAndNotesAsTxt == null ) return;
                try{
                    Version = null;
                    Notes = "<ul>\n";
                    foreach(var r in versionAndNotesAsTxt.Split('\n'))
                    {
                        string line = r.Trim();
                        if(!string.IsNullOrWhiteSpace(line))
                        {
                            if ( Version == null && line.StartsWith("Version") )
                            {
                                // A bare "Version" line has no second part, so the index throws
                                // and the catch below stores the exception message in Version.
                                Version = line.Split(' ')[1].Trim();

                            }
                            else
                            {
                                Notes += "   <li>"+line+"</li>\n";
                            }
                        }
                    }
                    Notes += "</ul>";
                }catch(Exception ex)
                {
                    Version = ex.Message;
                }
            }
        }
        /// <summary>
        /// Plain data rendered as one table row by ThirdPartyLibraryNotesAsHtmlPart, with Name
        /// linked to Url and License linked to LicenseUrl.
        /// </summary>
        public class ThirdParyLibraryNotes
        {
            public string Name {
                get;set;
            }
            public string Url {
                get;set;
            }
            public string License {
                get;set;
            }
            public string LicenseUrl {
                get;set;
            }
        }

        #endregion


        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Patch { get; private set; }
        public string Tag { get; private set; }
        public string ModuleName {get;protected set;}
        public string ModuleDescription {get;protected set;}
        public VersionState State {get;private set;} = VersionState.DEBUG;

        /// <summary>
        /// Maps ALPHA to α, BETA to β, DEBUG to d and VERIFIED to v. RELEASE hits the space, which
        /// TrimEnd reduces to an empty string.
        /// </summary>
        private string VersionStateString => "αβd v"[(int)State].ToString()?.TrimEnd() ?? "";

        /// <summary>
        /// The getters below hand out these lists themselves, so callers can change what is
        /// rendered.
        /// </summary>
        readonly private List<VersionNotes> versionNotes = new List<VersionNotes>();
        readonly private List<ThirdParyLibraryNotes> thirdpartyLibraryNotes = new List<ThirdParyLibraryNotes>();

        /// <summary>
        /// Construct a version
        /// </summary>
        /// <param name="ver">Version formatted as: 1.2.3(-TAG), where 1.2.3 are the
        /// version numbers 1=major, 2=minor, 3=bug-fix and TAG is an optional tag.
        /// </param>
        protected VersionBase(String ver)
        {
            // Format errors propagate out of the constructor. The parameterless constructor passes
            // "0.0.0", which a note of 0.0.1 or higher outranks.
            SetVersion(ver);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        protected VersionBase() : this("0.0.0")
        {}

        /// <summary>
        /// Sets the version from string
        /// </summary>
        /// <param name="version">Version string</param>
        private void SetVersion(string version)
        {
            // "1.2.3" gives 1, 2, 3 with an empty Tag, and "1.2.3-rc1" gives patch 3 with Tag
            // "rc1". Fewer than two dots throws ArgumentException, non-numeric parts make
            // int.Parse throw FormatException, and segments after the third are ignored.
            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentException("bad arg", nameof(version));
            }
            var occurances = 0;
            for (int i = 0; i < version.Length; i++)
            {
                occurances += version[i].Equals('.') ? 1 : 0;
            }
            if (occurances < 2)
                throw new ArgumentException("Version must be on the form 1.2.3(-TAG)", "ver");
            var val = version.Split('.');
            this.Major = int.Parse(val[0]);
            this.Minor = int.Parse(val[1]);

            if (version.IndexOf("-") > 0)
            {
                var patch_and_tag = val[2].Split('-');
                this.Patch = int.Parse(patch_and_tag[0]);
                this.Tag = patch_and_tag[1];
            }
            else
            {
                this.Patch = int.Parse(val[2]);
                // Tag is set to empty rather than null, which CompareTo relies on when it calls
                // Tag.Equals.
                this.Tag = "";
            }
        }

        /// <summary>
        /// VersionString
        /// </summary>
        public string VersionString {
            get {
                // With Major 1, Minor 2 and Patch 3: no tag and state BETA gives "1.2.3β", and no
                // tag with RELEASE gives "1.2.3". Tag "rc1" gives "1.2.3-rc1" and leaves the state
                // out.
                return this.Major.ToString()+"."+this.Minor.ToString()+"."+this.Patch.ToString()+(String.IsNullOrEmpty(this.Tag)?VersionStateString:"-"+this.Tag);
            }
        }
        /// <summary>
        /// Gets the date of the current version
        /// </summary>
        public DateTime VersionDate { get; private set; }

        /// <summary>
        /// Gets the version notes
        /// </summary>
        public List<VersionNotes> GetVersionNotes()
        {
            return this.versionNotes;
        }

        /// <summary>
        /// Gets the Third Part Library Notes
        /// </summary>
        public List<ThirdParyLibraryNotes> GetThirdPartyLibraryNotes()
        {
            return this.thirdpartyLibraryNotes;
        }

        /// <summary>
        /// Gets the long string
        /// </summary>
        /// <value>The long string.</value>
        public string VersionStringLong
        {
            get {
                // VersionDate is set only by AddVersionNotes, so until a newer note arrives it
                // prints the date of a default DateTime.
                var date = this.VersionDate;
                return $"{this.VersionString} of {date.ToString("yyyy-MM-dd")}";
            }
        }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        /// <returns>The assembly version.</returns>
        public string GetAssemblyVersion()
        {
            return null;
        }

        /// <summary>
        /// Gets the name of the assembly.
        /// </summary>
        /// <returns>The assembly name.</returns>
        public string GetAssemblyName()
        {
            return null;
        }
        protected void AddVersionNotes(VersionNotes vn) {
            // Building a VersionBase from the note throws for a null or malformed note version. A
            // note equal to or below the current version is kept but changes nothing. For example,
            // starting at 0.0.0, adding 1.0.0 and then 0.9.0 leaves the version at 1.0.0, with
            // both notes listed in insertion order.
            if(CompareTo(new VersionBase(vn.Version)) < 0)
            {
                this.SetVersion(vn.Version);
                this.VersionDate = vn.Date;
                this.State = vn.State;
            }
            this.versionNotes.Add(vn);
        }

        protected void AddThirdPartyLibraryNotes(ThirdParyLibraryNotes vn) {
            this.thirdpartyLibraryNotes.Add(vn);
        }

        public string VersionNotesStyles()
        {
            return STYLES;
        }
        public string VersionNotesHeaderHtml()
        {
            // Declares UTF-8 so the state symbols and any non-ASCII note text display correctly.
            return "<html><head><meta charset=\"UTF-8\">\n"+STYLES+"\n</head>\n";
        }
        public string VersionNotesFooterHtml()
        {
            return "\n</html>\n";
        }
        public string VersionNotesAsHtml()
        {
            return VersionNotesHeaderHtml() + VersionNotesAsHtmlPart()+ VersionNotesFooterHtml();
        }
        public string ThirdPartyLibraryNotesAsHtml()
        {
            return VersionNotesHeaderHtml() + ThirdPartyLibraryNotesAsHtmlPart()+ VersionNotesFooterHtml();
        }
        public string VersionNotesAsHtmlPart()
        {
            string html = "<h1>"+this.ModuleName+"</h1>\n";
            html += "<p>"+this.ModuleDescription+"</p>\n";
            foreach(VersionNotes note in this.versionNotes)
            {
                // Uses the enum name, such as BETA, rather than the short symbol used in
                // VersionString. Notes already holds the <ul> list built by VersionNotes.
                html += "<h2>Version "+note.Version+" "+note.State.ToString()+" of "+note.Date.ToString("yyyy-MM-dd")+"</h2>\n";
                html += "<p>"+note.Notes+"</p>\n";
                html += "<p><small><b>"+note.Author+"&nbsp;<a href=\"mailto:"+note.AuthorEmail+"\">"+note.AuthorEmail+"</a></small></b>\n";

            }
            return html;
        }
        public string ThirdPartyLibraryNotesAsHtmlPart()
        {
            string html = "<h1>"+this.ModuleName+"</h1>\n";
            html += "<p>"+this.ModuleDescription+"</p>\n";
            // With no libraries the method returns early with a sentence instead of an empty
            // table.
            if(this.thirdpartyLibraryNotes.Count > 0){
                html += "<p>The following third party libraries are used in this module</p>\n";
                html += "<table>\n<tr><th>Library</th><th>License</th></tr>\n";
            }else{
                html += "<p><b>This module has no third party library dependencies</b></p>";
                return html;
            }
            foreach(var note in this.thirdpartyLibraryNotes)
            {
                html += "<tr>";
                html += "<td><a href=\"" + note.Url +"\">" + note.Name + "</a></td>\n";
                html += "<td><a href=\"" + note.LicenseUrl +"\">" + note.License + "</a></td>\n";
                html += "</tr>";
            }
            html += "</table>\n";
            return html;
        }
        public int CompareTo(VersionBase other){
            // Numbers compare first. With equal numbers an untagged version ranks above a tagged
            // one, so 1.2.3 > 1.2.3-rc1. Two tags compare as strings under culture rules, so
            // "rc10" sorts before "rc2". State is not compared, and other must not be null.
            if(this.Major != other.Major) return this.Major.CompareTo(other.Major);
            if(this.Minor != other.Minor) return this.Minor.CompareTo(other.Minor);
            if(this.Patch != other.Patch) return this.Patch.CompareTo(other.Patch);
            if(this.Tag.Equals(other.Tag)) return 0;
            if(string.IsNullOrEmpty(this.Tag)) return 1;
            if(string.IsNullOrEmpty(other.Tag)) return -1;
            return Tag.CompareTo(other.Tag);
        }

    }
}
