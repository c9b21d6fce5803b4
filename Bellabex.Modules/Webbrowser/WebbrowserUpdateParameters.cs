/*
 * Update arguments for the web browser module, carrying a configuration path.
 */
using System;

namespace Bellabex.Modules.Webbrowser
{
    public class WebbrowserUpdateParameters : IUpdateParameters
    {
        public String ConfigPath { get; set; }

        public WebbrowserUpdateParameters(String configPath)
        {
            ConfigPath = configPath;
        }
    }
}
