/*
 * Turns localised Grid 2 style names back into the English names that converted style IDs are
 * keyed by. CellStyleConverter.Convert calls it only after a direct lookup of the preset name
 * fails, then looks up the result in turn.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    /// <summary>
    /// Our Grid 2 user file format was upgraded a while ago to use style IDs in place of cell style names;
    /// In most cases this was a case of changing string literals back to the value of the static const,
    /// so this class is all about mapping localised literals back to the English update upgrade value
    /// </summary>
    internal static class CellStyleTranslator
    {
        /// <summary>
        /// Each label is matched exactly, with case and accents mattering; a name that differs in
        /// any character falls through to default. A null name also reaches default, because no
        /// case matches null. The result is one of five English names, or null when nothing
        /// matches.
        /// </summary>
        public static string Untranslate(string g2StyleName)
        {
            switch (g2StyleName)
            {
                // Vocab cell
                case "خلية تحدث":
                case "Textzelle":
                case "Vocab-cel":
                case "字彙方塊":
                case "Buòka pro slovní zásobu":
                case "Ordcelle":
                case "תא דיבור":
                case "Talaruta":
                case "Celda de vocabulario":
                case "Cellule de vocabulaire":
                case "Κελί Λεξικού":
                case "Cella vocale":
                case "Vokabularfelt":
                case "Komórka słownictwa":
                case "Texto":
                case "Sanastosolu":
                case "Dağarcık hücresi":
                    // Every label listed above this return maps to the same English name.
                    return "Vocab cell";

                // Jump cell
                case "Hyppysolu":
                case "連結方塊":
                case "תא דילוג":
                case "Link-cel":
                case "Linkfelt":
                case "Gå til-celle":
                case "Gå till ruta":
                case "Komórka skoku":
                case "Salto":
                case "خلية انتقال":
                case "Salta cella":
                case "Hücreye git":
                case "Verknüpfte Zelle":
                case "Propojovací buòka":
                case "Celda de salto":
                case "Κελί Μετάβασης":
                case "Cellule de jonction":
                case "Célula de Salto":
                    return "Jump cell";
                
                // Auto content cell
                case "Automatiskt innehåll":
                case "תא תוכן משתנה":
                case "AutoInvul-cel":
                case "Auto indholdscelle":
                case "خلية مضمون متغير":
                case "conteúdo dinâmico":
                case "自動文字方塊":
                case "Buòka s automatickým obsahem":
                case "Cella a contenuto automatico":
                case "Zelle mit automatischem Inhalt":
                case "Celda de contenido automático":
                case "Hücreyi otomatik içeriklendir":
                case "Cellule d' AutoInsertion":
                case "Κελί αυτόματου περιεχομένου":
                case "Felt med automatisk innhold":
                case "Célula de conteúdo dinâmico":
                case "Komórka z autozawartością":
                case "Automaattinen solunsisältö":
                    return "Auto content cell";

                //  Action / command cell
                case "Actie-cel":
                case "啟用方塊":
                case "خلية أمر":
                case "תא פקודה":
                case "Buòka s akcí":
                case "Aktionszelle":
                case "Cella azione":
                case "Toimintasolu":
                case "Handlingsfelt":
                case "Funktionsruta":
                case "Komórka akcji":
                case "Eylem Hücresi":
                case "Acção":
                case "Cellule d'action":
                case "Handlingscelle":
                case "Κελί ενέργειας":
                case "Célula de ação":
                case "Celda de acción":
                    return "Action cell";

                // Keyboard key cell
                case "鍵盤按鍵":
                case "Tast":
                case "תא מקלדת":
                case "Klávesa z klávesnice":
                case "Näppäimistön painike":
                case "Tastaturzelle":
                case "Tastaturknapp":
                case "خلية لوحة المفاتيح":
                case "Klawisz klawiatury":
                case "Klavye tuşu":
                case "Tecla de Teclado":
                case "Tangentbordsruta":
                case "Tecla del teclado":
                case "Touche de clavier":
                case "Tasto tastiera":
                case "Toetsenbord-cel":
                case "Πλήκτρο πληκτρολογίου":
                    return "Keyboard key";

                // Null tells the caller to keep the original preset name unchanged.
                default:
                    return null;
            }
        }
    }
}
