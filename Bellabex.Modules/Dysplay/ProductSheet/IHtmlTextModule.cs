/*
 * Contract for a module holding per-language HTML descriptions and product names, each keyed by
 * ELanguage.
 */
using Dymbrary.ViewModels;
using System.Collections.Generic;

namespace Bellabex.Modules.Dysplay.ProductSheet
{
    public interface IHtmlTextModule
    {
        Dictionary<Dymbrary.Models.ELanguage, string> HtmlDescriptions { get; set; }
        
        Dictionary<Dymbrary.Models.ELanguage, string> ProductNames { get; set; }
    }
}
