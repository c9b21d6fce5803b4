// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Dymbrary.Converters.Html
{
    /// <summary>
    /// Turns the HTML of product descriptions into FlowDocument XAML: paragraphs and divisions,
    /// headings, line breaks, bold, italic, underline, spans, and bulleted or numbered lists. Other
    /// tags are dropped and their text kept.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly Regex Tokens = new Regex(@"<(/?)([a-zA-Z0-9]+)[^>]*?(/?)>|<!--.*?-->|<[^>]*>|[^<]+", RegexOptions.Singleline);
        private static readonly Regex Spaces = new Regex(@"\s+");

        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var root = new XElement(Xaml + (asFlowDocument ? "FlowDocument" : "Section"));
            var blocks = new Stack<XElement>();
            blocks.Push(root);
            var inlines = new Stack<XElement>();

            foreach (Match token in Tokens.Matches(htmlString ?? string.Empty))
            {
                if (!token.Value.StartsWith("<"))
                {
                    var text = Spaces.Replace(WebUtility.HtmlDecode(token.Value), " ");
                    if (inlines.Count == 0 && string.IsNullOrWhiteSpace(text))
                        continue;
                    OpenParagraph(blocks, inlines);
                    inlines.Peek().Add(new XElement(Xaml + "Run", text));
                    continue;
                }
                if (!token.Groups[2].Success)
                    continue;

                var closing = token.Groups[1].Value == "/";
                var name = token.Groups[2].Value.ToLowerInvariant();
                switch (name)
                {
                    case "p":
                    case "div":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        inlines.Clear();
                        if (!closing && token.Groups[3].Value != "/")
                        {
                            OpenParagraph(blocks, inlines);
                            if (name[0] == 'h')
                            {
                                inlines.Peek().SetAttributeValue("FontWeight", "Bold");
                                inlines.Peek().SetAttributeValue("FontSize", 30 - 2 * (name[1] - '0'));
                            }
                        }
                        break;
                    case "br":
                        OpenParagraph(blocks, inlines);
                        inlines.Peek().Add(new XElement(Xaml + "LineBreak"));
                        break;
                    case "b":
                    case "strong":
                    case "i":
                    case "em":
                    case "u":
                    case "span":
                        if (closing)
                        {
                            if (inlines.Count > 1)
                                inlines.Pop();
                        }
                        else
                        {
                            OpenParagraph(blocks, inlines);
                            var inline = new XElement(Xaml + InlineName(name));
                            inlines.Peek().Add(inline);
                            inlines.Push(inline);
                        }
                        break;
                    case "ul":
                    case "ol":
                        inlines.Clear();
                        if (closing)
                        {
                            while (blocks.Count > 1 && blocks.Pop().Name.LocalName != "List")
                            {
                            }
                        }
                        else
                        {
                            var list = new XElement(Xaml + "List", new XAttribute("MarkerStyle", name == "ol" ? "Decimal" : "Disc"));
                            blocks.Peek().Add(list);
                            blocks.Push(list);
                        }
                        break;
                    case "li":
                        inlines.Clear();
                        if (blocks.Peek().Name.LocalName == "ListItem")
                            blocks.Pop();
                        if (!closing)
                        {
                            if (blocks.Peek().Name.LocalName != "List")
                            {
                                var list = new XElement(Xaml + "List");
                                blocks.Peek().Add(list);
                                blocks.Push(list);
                            }
                            var item = new XElement(Xaml + "ListItem");
                            blocks.Peek().Add(item);
                            blocks.Push(item);
                        }
                        break;
                }
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        private static string InlineName(string tag)
        {
            switch (tag)
            {
                case "b":
                case "strong":
                    return "Bold";
                case "i":
                case "em":
                    return "Italic";
                case "u":
                    return "Underline";
                default:
                    return "Span";
            }
        }

        /// <summary>
        /// Makes sure text has a paragraph to go in: a new one in the innermost block container
        /// when none is open. A list gets a new item first, since a list holds only items.
        /// </summary>
        private static void OpenParagraph(Stack<XElement> blocks, Stack<XElement> inlines)
        {
            if (inlines.Count > 0)
                return;
            if (blocks.Peek().Name.LocalName == "List")
            {
                var item = new XElement(Xaml + "ListItem");
                blocks.Peek().Add(item);
                blocks.Push(item);
            }
            var paragraph = new XElement(Xaml + "Paragraph");
            blocks.Peek().Add(paragraph);
            inlines.Push(paragraph);
        }
    }
}
