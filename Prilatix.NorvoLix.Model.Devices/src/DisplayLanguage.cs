/*
 * Display languages numbered implicitly from English as 0; names and order match
 * BlueEplus_DisplayLanguage entry for entry, so their numbers line up.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum DisplayLanguage
    {
        English,
        Deutsch,
        Cestina,
        Dansk,
        Espanol,
        Francais,
        Italiano,
        Nederlands,
        Norsk,
        Polski,
        Portugues,
        Slovencina,
        Suomi,
        Svenska,
        Türkce,
        // sprachen vom beta muster!
        Vlaams,
        Russisch,
        Chinese,
        Japan,
        Korea,
        Arabic,
        
    }
}
