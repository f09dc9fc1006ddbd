using System.Globalization;
using System.IO;
using GameLibrary.Core.UI.Localization.NGettext.PluralCompile;
using NGettext.Loaders;
using UnityEngine;

namespace GameLibrary.Core.UI.Localization.NGettext
{
    /// <summary>
    /// The package's catalog, read from the game's resources: the .mo file shipped as
    /// "folder/Language/domain" (Language as SystemLanguage names it), its plural forms compiled
    /// </summary>
    public class Catalog : global::NGettext.Catalog
    {
        public Catalog(string _domain, string _localesFolder, SystemLanguage _language)
            : base(CultureInfo.InvariantCulture)
        {
            var path = _localesFolder + "/" + _language + "/" + _domain;
            var file = Resources.Load<TextAsset>(path);
            if (file == null)
            {
                throw new FileNotFoundException("No translation catalog " + path);
            }
            Load(new MoLoader(new MemoryStream(file.bytes), new CompiledPluralRuleGenerator()));
        }
    }
}
