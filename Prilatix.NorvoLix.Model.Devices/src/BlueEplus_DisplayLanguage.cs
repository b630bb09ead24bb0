/*
 * Display languages numbered implicitly from English as 0 in declared order, so inserting or
 * reordering entries changes the number of every later language.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum BlueEplus_DisplayLanguage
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
