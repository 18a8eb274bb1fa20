/*
 * Supplies the bound content of an About tab: translated headings, a device-information list,
 * regulatory and legal links, third-party credits and image attributions. Device and the
 * legal-section property are iterators, so each enumeration resolves services and creates new
 * markdown items, and Markdown builds a new collection on every read. Initialization fetches the
 * firmware version on Windows and stores it in a field that the Device iterator reads, so the
 * firmware line appears only if Device is enumerated after that task finishes. Several lists
 * depend on the platform: Windows adds licence, device and copy entries and extra credits, while
 * iOS adds a version line and credits of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
    /// <summary>
    /// ViewModel for an about page
    /// </summary>
    public class AboutTabViewModel : BrowserTabViewModelBase
    {
        /// <summary>
        /// Name of page
        /// </summary>
        public override string Name { get; } = T("About", "About Window");
        /// <summary>
        /// Is the OK button visible
        /// </summary>
        public override bool IsOKVisible => false;
        /// <summary>
        /// Device header
        /// </summary>
        public string DeviceInformationHeader { get; } = T("About your device", "About Window");
        /// <summary>
        /// Grid header
        /// </summary>
        public string Grid3InformationHeader { get; } = T("About Grid 3", "About Window");
        /// <summary>
        /// Access to device information
        /// </summary>
        private IDeviceInformation _deviceInformation => ServiceContainer.GlobalInstance.GetServiceOrDefault<IDeviceInformation>();
        /// <summary>
        /// Device firmware version
        /// </summary>
        private Version _firmwareVersion { get; set; }
        /// <summary>
        /// Height reserved for for device image (if present).
        /// Fixed height prevents text jumping about if image fails to load
        /// </summary>
        public int Grid3IconHeight { get; } = 50;
        /// <summary>
        /// Translated information about device
        /// </summary>
        public IEnumerable<MarkdownText> Device
        {
            // Each enumeration runs from the top and resolves the services again, so the values
            // reflect the state at enumeration time; a view that enumerates twice gets two
            // separate sets of MarkdownText objects.
            get
            {
                // The same formatted version string is used twice: with a "Grid " prefix as the
                // first visible line, and unprefixed as the first line of the copied text.
                var version = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().FormattedUiVersion;
                // The version line is yielded on every platform, before the platform check.
                yield return new MarkdownText($"Grid {version}");

                // Other platforms stop after the version line; the licence, device, firmware and
                // copy entries are produced only on Windows.
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    // The labels are translated once per enumeration and used in both the
                    // displayed lines and the copied text, so the two always show the same
                    // wording.
                    string licenceText = T("Licence key", "About Window");
                    string deviceNameText = T("Device name", "About Window");
                    string deviceSerialText = T("Device serial", "About Window");

                    IProductLicenceManager licenceService = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
                    IDeviceInformation deviceInformation = ServiceContainer.GlobalInstance.GetService<IDeviceInformation>();

                    // The licence is read from the licence manager on each enumeration, and its
                    // UserKey is inserted as it is.
                    var licence = licenceService.GetGrid3Licence();
                    var licenceMarkdown = $"{licenceText}: {licence.UserKey}";
                    // This is the only device line built with the extra constructor arguments; the
                    // other lines use the plain single-argument form.
                    yield return new MarkdownText(licenceMarkdown, true, MarkdownText.TextParsingOptions.Full);

                    // Each markdown string is kept in a local as well as yielded, because the same
                    // strings are joined into the clipboard text below.
                    var machineMarkdown = $"{deviceNameText}: {deviceInformation.ProductIdentifier}";
                    yield return new MarkdownText(machineMarkdown);

                    var deviceSerialMarkdown = $"{deviceSerialText}: {deviceInformation.SerialNumber}";
                    yield return new MarkdownText(deviceSerialMarkdown);

                    // Starts as null so that the copy list still gets a value in the firmware
                    // position when no firmware version has been loaded.
                    string firmwareVersionMarkdown = null;
                    // _firmwareVersion is set only by Initialization on Windows, so this line is
                    // skipped if that task has not finished or returned null.
                    if (_firmwareVersion != null)
                    {
                        var firmwareText = T("AAC Device firmware", "About Window");
                        // Version.ToString joins the components with dots, so firmware version
                        // 1.2.3 is shown as the label followed by ": v1.2.3".
                        firmwareVersionMarkdown = $"{firmwareText}: v{_firmwareVersion}";
                        yield return new MarkdownText(firmwareVersionMarkdown);
                    }

                    // The clipboard service is resolved here, during enumeration, and the click
                    // callback below captures it.
                    var clipboardService = ServiceContainer.GlobalInstance.GetService<IClipboardService>();
                    // The text is joined once, at this point, and the callback only copies this
                    // captured string, so a firmware version loaded later shows up only after
                    // Device is enumerated again. Example: version "3.0" with licence, name,
                    // serial and firmware lines L, N, S and F gives "3.0\nL\nN\nS\nF".
                    var clipboardText = BuildTextForCopying("\n", version, licenceMarkdown, machineMarkdown,
                        deviceSerialMarkdown, firmwareVersionMarkdown);
                    // The link has an empty target and works only through its callback, which puts
                    // the prepared text on the clipboard.
                    yield return new MarkdownLink(T("Copy device information", "About Window"), "", () =>
                    {
                        // Runs when the link is activated, not during enumeration, and writes the
                        // string captured above.
                        clipboardService.SetClipboard(clipboardText);
                    }, false);
                }
            }
        }

        /// <summary>
        /// Translated information about Lorladex
        /// </summary>
        public IEnumerable<MarkdownText> Lorladex
        {
            // Like Device, this iterator creates new items and resolves the translation service
            // each time it is enumerated.
            get
            {
                // The UI locale supplies the casing rules for the iOS version line and the locale
                // name used to pick localized legal-page addresses.
                var locale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale();

                // Get device specific stuff.
                var uniqueDeviceIdentification = "";
                // Both values start empty and only the iOS and Windows branches replace them, so
                // on any other platform the identifier line shows only its "UDI: " label and the
                // manual link has an empty target.
                var manualUrl = "";

                if (PlatformUtility.PlatformType == PlatformType.iOS)
                {
                    // Only iOS shows a version line in this section, converted to sentence case by
                    // the locale's casing rules.
                    var appVersion = locale.ChangeCase(ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().FormattedUiVersion, Casing.SentenceCase);
                    yield return new MarkdownText(appVersion);

                    // The identifier and manual address for each platform are literal strings in
                    // the code and are not read from settings.
                    uniqueDeviceIdentification = "5060446901229";
                    manualUrl = "https://assistive-vendor.example/product/grid-for-ipad/";
                }
                else if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    uniqueDeviceIdentification = "5060446901212";
                    manualUrl = "https://assistive-vendor.example/product/grid-3/";
                }

                // The app name from PlatformUtility is inserted into the translated sentence, so
                // one translation serves every platform.
                yield return new MarkdownText(string.Format(T("{0} is a class 1 medical device and conforms to 2017/745 of the EU Regulation on Medical Devices (MDR)", "About Window"), PlatformUtility.AppName), false);
                // DateTime.UtcNow.Year is passed as a format argument, and string.Format shows it
                // only if the translated text contains a {0} placeholder.
                yield return new MarkdownLink(string.Format(T("Declaration of conformity", "About Window"), DateTime.UtcNow.Year), "https://assistive-vendor.example/answer/declarations-of-conformity/");
                // The "UDI: " label is fixed text that does not go through T; only the value after
                // it depends on the platform.
                yield return new MarkdownText("UDI: " + uniqueDeviceIdentification);
                // The year is read from the current UTC clock at enumeration time, so it follows
                // the calendar and is not fixed in the text.
                yield return new MarkdownLink(string.Format(T("© Lorladex Assistive Technology Ltd {0}. ", "About Window"), DateTime.UtcNow.Year), "http://www.assistive-vendor.example", null, false);
                yield return new MarkdownText(string.Format(T("Grid is a registered mark of SyreVan International Ltd. {0} includes proprietary content and patent protection of the underlying functionality has been obtained.", "About Window"), PlatformUtility.AppName), false);

                // The link text is the app name followed by the translated word; for an app named
                // "X" it reads "X manual" in English.
                var manualText = T("manual", "About Window");
                // The target is the manualUrl chosen in the platform branch, and no callback is
                // passed, unlike the three legal links below.
                yield return new MarkdownLink($"{PlatformUtility.AppName} {manualText}", manualUrl);

                // EULA
                var eulaTitle = T("End user license agreement", "Help Window");
                // OnlineGridsConnector builds the address from the UI locale name, so the linked
                // page follows the current language.
                var eulaUri = OnlineGridsConnector.GetEulaUri(locale.Name);
                // new Uri runs only when the link is activated, so an address that is not an
                // absolute URI throws at that point and not during enumeration.
                yield return new MarkdownLink(eulaTitle, eulaUri, () =>
                {
                    // Window is passed so the page opens as a WebBrowserTabViewModel inside this
                    // same browser window, and the tab title reuses the link text.
                    GoToPage(new WebBrowserTabViewModel(Window, eulaTitle, new Uri(eulaUri)));
                });

                // Privacy policy
                var privacyTitle = T("Lorladex privacy policy", "About Window");
                // This follows the same steps as the licence agreement: a locale-specific address,
                // a captured title and address, and a browser tab opened in this window on
                // activation.
                var privacyUri = OnlineGridsConnector.GetPrivacyPolicyUri(locale.Name);

                yield return new MarkdownLink(privacyTitle, privacyUri, () =>
                {
                    GoToPage(new WebBrowserTabViewModel(Window, privacyTitle, new Uri(privacyUri)));
                });

                // Terms
                var termsTitle = T("Lorladex account terms", "About Window");
                // This is the third link built the same way; each lambda captures its own local
                // title and address, so the three callbacks open different pages.
                var termsUri = OnlineGridsConnector.GetTermsUri(locale.Name);

                yield return new MarkdownLink(termsTitle, termsUri, () =>
                {
                    // GoToPage is called on this view model, so the new tab replaces the About
                    // page in the current window's navigation.
                    GoToPage(new WebBrowserTabViewModel(Window, termsTitle, new Uri(termsUri)));
                });
            }
        }

        /// <summary>
        /// Url of the noun project website
        /// </summary>
        public string NounProjectUrl => "http://www.thenounproject.com";
        /// <summary>
        /// Licence details for images we are using from the noun project website. Each consists of the image title, author and image
        /// </summary>
        public IEnumerable<TextAndSymbol> NounProjectLicences
        {
            // Yields one credit per image through CreateNounProjectLicence; the yield order is the
            // display order, the list is the same on every platform and it is rebuilt on each
            // enumeration.
            get
            {
                    // Paths under the two category folders and bare file names are all passed
                    // through unchanged and become library symbol references with the same prefix.
                    yield return CreateNounProjectLicence("Abacus", "Nora Pellam", "symbol categories\\maths_numbers.png");
                    yield return CreateNounProjectLicence("Alarm Clock", "pixelwren", "soundfx categories\\bellsalarms_clock.png");
                    yield return CreateNounProjectLicence("Apple", "Owen Tarrant", "symbol categories\\fooddrink_fruitveg.png");
                    // Entries ending in .wmf have no folder part, unlike the .png category images.
                    yield return CreateNounProjectLicence("Appliance", "Dinosoft Labs", "appliance.wmf");
                    yield return CreateNounProjectLicence("Basket", "pixelwren", "symbol categories\\containers.png");
                    yield return CreateNounProjectLicence("Bell", "Miles Harlow", "soundfx categories\\bellsalarms.png");
                    yield return CreateNounProjectLicence("Bird", "Ines Vardell", "symbol categories\\animals_birds.png");
                    yield return CreateNounProjectLicence("Black Pawn", "Tomas Reiner", "black_pawn.wmf");
                    yield return CreateNounProjectLicence("Boat", "Lucia Ferrand", "soundfx categories\\transport_sea.png");
                    yield return CreateNounProjectLicence("Book", "Rafael Monti", "symbol categories\\grammar.png");
                    yield return CreateNounProjectLicence("Bread", "Hugo Brandt", "symbol categories\\fooddrink_bread.png");
                    yield return CreateNounProjectLicence("Bus", "quietfern", "symbol categories\\transport.png");
                    yield return CreateNounProjectLicence("Calculator", "Anton Belsky", "symbol categories\\maths.png");
                    yield return CreateNounProjectLicence("Calendar", "Ky", "symbol categories\\timedate_year.png");
                    yield return CreateNounProjectLicence("Chicken", "Colin Ashby", "symbol categories\\animals_farmanimals.png");
                    yield return CreateNounProjectLicence("City", "Mateus Rocha", "symbol categories\\places_buildings.png");
                    yield return CreateNounProjectLicence("Clock", "Dean Whitcombe", "symbol categories\\timedate_time.png");
                    yield return CreateNounProjectLicence("Clothes", "Rory Pembroke", "symbol categories\\home_dressing.png");
                    yield return CreateNounProjectLicence("Cloud Concept", " Farid Rahman", "cloud_concept.wmf");
                    yield return CreateNounProjectLicence("Coat rack", "icon 54", "coat_rack.wmf");
                    yield return CreateNounProjectLicence("Colander", "Baboon designs", "colander.wmf");
                    yield return CreateNounProjectLicence("Community", "Walter Greaves", "symbol categories\\sport_teamsports.png");
                    yield return CreateNounProjectLicence("Computer", "Felix Morrow", "symbol categories\\technology_computer.png");
                    yield return CreateNounProjectLicence("Condiments", "Chiara Bellini", "condiments.wmf");
                    yield return CreateNounProjectLicence("Conversation", "Joris Verbeek", "soundfx categories\\people.png");
                    // Two entries share the title "Conversation" but point to different images, so
                    // titles are not unique keys in this list.
                    yield return CreateNounProjectLicence("Conversation", "TNS", "conversation.wmf");
                    yield return CreateNounProjectLicence("Cupcake", "Emre Tosun", "symbol categories\\fooddrink_dessertssnacks.png");
                    yield return CreateNounProjectLicence("Date and Time", "Grant Hollis", "symbol categories\\timedate.png");
                    yield return CreateNounProjectLicence("Dinosaur", "Bruno Esteves", "symbol categories\\animals_dinosaurs.png");
                    yield return CreateNounProjectLicence("Doctor", "Arun Mathew", "symbol categories\\people_occupations.png");
                    yield return CreateNounProjectLicence("Drink", "Karim Benali", "symbol categories\\fooddrink_drinks.png");
                    yield return CreateNounProjectLicence("Elephant", "Luka Petrovic", "symbol categories\\animals_wildanimals.png");
                    yield return CreateNounProjectLicence("Eye", "Castor & Pollux", "symbol categories\\eyegaze.png");
                    yield return CreateNounProjectLicence("Family", "Anders Lövgren", "symbol categories\\people_family.png");
                    yield return CreateNounProjectLicence("Fire", "Ravi Calder", "soundfx categories\\nature_fire.png");
                    yield return CreateNounProjectLicence("First Aid", "Neil Faraday", "symbol categories\\health_medicalassistance.png");
                    yield return CreateNounProjectLicence("Fish", "Kieran Lowe", "symbol categories\\animals_aquatic.png");
                    yield return CreateNounProjectLicence("Flag", "Gareth Dunmore", "symbol categories\\countries_flags.png");
                    yield return CreateNounProjectLicence("Fly", "Andres Villalta", "symbol categories\\animals_insects.png");
                    yield return CreateNounProjectLicence("Food", "Étienne Rousset", "symbol categories\\fooddrink.png");
                    yield return CreateNounProjectLicence("Gift", "Pablo Serrat", "symbol categories\\timedate_specialevents.png");
                    yield return CreateNounProjectLicence("Globe", "Hugo Brandt", "symbol categories\\countries.png");
                    yield return CreateNounProjectLicence("Graphic", "Ivo Kranjc", "symbol categories\\coloursshapes.png");
                    yield return CreateNounProjectLicence("Group", "brightmoss", "soundfx categories\\people_crowd.png");
                    yield return CreateNounProjectLicence("Hand", "Lukas Steiner", "symbol categories\\health_bodyparts.png");
                    yield return CreateNounProjectLicence("Happy", "Arun Mathew", "soundfx categories\\fun.png");
                    yield return CreateNounProjectLicence("Hat", "Oliver Ransom", "symbol categories\\clothes_hats.png");
                    yield return CreateNounProjectLicence("House", "Ivo Kranjc", "symbol categories\\home.png");
                    yield return CreateNounProjectLicence("iPhone", "Marcos Abril", "symbol categories\\technology.png");
                    yield return CreateNounProjectLicence("Italy", "Mateus Rocha", "italy.wmf");
                    yield return CreateNounProjectLicence("Lake", "Bram Dekker", "soundfx categories\\nature_water.png");
                    yield return CreateNounProjectLicence("Left", "Oleg Varin", "left.wmf");
                    yield return CreateNounProjectLicence("Male Aging", "Elise Maertens", "male_aging.wmf");
                    yield return CreateNounProjectLicence("Man", "Petra Holzer", "symbol categories\\health_personal.png");
                    yield return CreateNounProjectLicence("Materials", " Jakub Novotny", "materials.wmf");
                    yield return CreateNounProjectLicence("Microscope", "Angus Fraser", "symbol categories\\science.png");
                    yield return CreateNounProjectLicence("Milk", "Rinat Galeev", "symbol categories\\fooddrink_dairy.png");
                    yield return CreateNounProjectLicence("Money", "Ewan Castle", "symbol categories\\money.png");
                    yield return CreateNounProjectLicence("Mop", "Dario Lucena", "symbol categories\\home_housework.png");
                    yield return CreateNounProjectLicence("Mortar Board", "Fabio Rinaldi", "symbol categories\\school.png");
                    yield return CreateNounProjectLicence("Mountain", "stonefield", "mountain.wmf");
                    yield return CreateNounProjectLicence("Necklace", "Callum Breck", "symbol categories\\clothes_accessories.png");
                    yield return CreateNounProjectLicence("Needle and Thread", "Toby Marsh", "symbol categories\\leisure_artscrafts.png");
                    yield return CreateNounProjectLicence("Ninja", "Reed Calloway", "symbol categories\\sport_martialarts.png");
                    yield return CreateNounProjectLicence("Office", "Marcos Abril", "symbol categories\\officework_office.png");
                    yield return CreateNounProjectLicence("Paint Brush", "Sven Lindqvist", "symbol categories\\school_art.png");
                    yield return CreateNounProjectLicence("Palm Tree", "Harvey Quinn", "symbol categories\\nature_seaside.png");
                    yield return CreateNounProjectLicence("Party", "Meenal", "party.wmf");
                    yield return CreateNounProjectLicence("Paw Print", "tamarindleaf", "symbol categories\\animals.png");
                    yield return CreateNounProjectLicence("People", "Arun Mathew", "symbol categories\\people.png");
                    yield return CreateNounProjectLicence("Pharaoh", "Rupert Vane", "symbol categories\\places.png");
                    yield return CreateNounProjectLicence("Place Setting", "Sergio Alvarado", "symbol categories\\home_kitchen.png");
                    yield return CreateNounProjectLicence("Place", "Nikhil", "place.wmf");
                    yield return CreateNounProjectLicence("Planet", "Rasmus Holt Berg", "symbol categories\\science_space.png");
                    yield return CreateNounProjectLicence("Plant", "Freya Linton", "symbol categories\\nature_plants.png");
                    yield return CreateNounProjectLicence("Plus", "Alvaro Ortega", "soundfx categories\\others.png");
                    yield return CreateNounProjectLicence("Queen", "Taras Melnyk", "symbol categories\\people_famouspeople.png");
                    yield return CreateNounProjectLicence("Rain", "Quentin Hale", "symbol categories\\weather.png");
                    yield return CreateNounProjectLicence("Reading", "Marcos Abril", "symbol categories\\leisure.png");
                    yield return CreateNounProjectLicence("Rocket", "Nikos Doukas", "symbol categories\\transport_space.png");
                    yield return CreateNounProjectLicence("Running", "Gavin Trent", "symbol categories\\sport_athletics.png");
                    yield return CreateNounProjectLicence("Salamander", "Sofia Iriarte", "symbol categories\\animals_amphibiansreptiles.png");
                    yield return CreateNounProjectLicence("Salt Shaker", "Budi Santoso", "salt_shaker.wmf");
                    yield return CreateNounProjectLicence("Scroll", "marco venturi", "symbol categories\\history.png");
                    yield return CreateNounProjectLicence("Shoe", "lumenby", "symbol categories\\clothes_shoes.png");
                    yield return CreateNounProjectLicence("Shopping", "Mateus Rocha", "symbol categories\\leisure_shopping.png");
                    yield return CreateNounProjectLicence("Sign Language", "Lukas Steiner", "symbol categories\\signlanguage.png");
                    yield return CreateNounProjectLicence("Silverware", "Grant Hollis", "symbol categories\\fooddrink_cookingeating.png");
                    yield return CreateNounProjectLicence("Skiing", "Suresh Raman", "symbol categories\\sport_wintersports.png");
                    yield return CreateNounProjectLicence("Sleep", "Pablo Serrat", "symbol categories\\home_bedroom.png");
                    yield return CreateNounProjectLicence("Sofa", "Creative Stall", "sofa.wmf");
                    yield return CreateNounProjectLicence("Speak", "Gunnar Þór Helgason", "soundfx categories\\phonics.png");
                    yield return CreateNounProjectLicence("Speaker", "Ilya Sorokin", "soundfx categories\\shortbeeps.png");
                    yield return CreateNounProjectLicence("Tag", "Vesna Koleva", "symbol categories\\descriptions.png");
                    yield return CreateNounProjectLicence("Teddy Bear", "Moritz Keller", "symbol categories\\leisure_toysgames.png");
                    yield return CreateNounProjectLicence("Television", "Dirk Lehmann", "symbol categories\\culture_tvfilm.png");
                    yield return CreateNounProjectLicence("Tennis", "Hannah Pryce", "symbol categories\\sport_racketsports.png");
                    yield return CreateNounProjectLicence("Test Tube", "Mathis Caron", "symbol categories\\science_chemistry.png");
                    yield return CreateNounProjectLicence("Theater", "Wade Colton", "symbol categories\\culture.png");
                    yield return CreateNounProjectLicence("Thermometer", "Mei Zhao", "symbol categories\\health_symptoms.png");
                    yield return CreateNounProjectLicence("Tools", "Brent Osler", "symbol categories\\school_designtechnology.png");
                    yield return CreateNounProjectLicence("Train", "OCHA Visual Information Unit", "soundfx categories\\transport_trains.png");
                    yield return CreateNounProjectLicence("Trophy", "Julien Marchetti", "symbol categories\\sport.png");
                    yield return CreateNounProjectLicence("Underwear", "Rupert Vane", "symbol categories\\clothes_underwear.png");
                    yield return CreateNounProjectLicence("Walking", "clara weiss", "symbol categories\\health_physicaltherapy.png");
                    yield return CreateNounProjectLicence("Whale", "Daria Volkova", "whale.wmf");
                    yield return CreateNounProjectLicence("Worker", "Mateus Rocha", "symbol categories\\officework.png");
                    // The last credit in the list; a new credit is added by inserting another call
                    // at the point where it should appear.
                    yield return CreateNounProjectLicence("Zen", "Lotte Claes", "symbol categories\\religion_buddhist.png");
                
            }
        }

        /// <summary>
        /// Api for page markdown
        /// </summary>
        public MarkdownCollectionViewModel Markdown
        {
            // Every read creates a new MarkdownCollectionViewModel, so a binding that reads the
            // property twice gets two separate collections.
            get
            {
                // Sections are added in display order: development team, translators, then the
                // commercial and open-source licences.
                MarkdownCollectionViewModel licences = new MarkdownCollectionViewModel();

                // Only the labels go through T; the name lists are fixed format arguments and are
                // shown untranslated.
                licences.Add(new MarkdownHeading(T("Development team", "About Window"),
                    new MarkdownText(string.Format(T("Developed by {0}", "About Window"), "Alan Porter, Sam Whitley, Noel Garrow, Ethan Pryor, Dylan Frost, Roy Keeling, Gordon Astley, Fiona Drake, Martin Ridley, Hector Lane, Paolo Venier, Graham Benning, Harriet Ellwood, Amy Cotter, Kemal Arslan, Reuben Tallis"), false),
                    new MarkdownText(string.Format(T("Designed with {0}", "About Window"), "Fergus Dalby, Reid Dalby, Carl Benton, Ian Ferris, Rolf Jensen, Dean Oakes, Warren Sutter"), false)));

                // Translators
                licences.Add(new MarkdownHeading(T("Translators", "About Window"), new MarkdownLink("Afrikaans - Inclusive Solutions", "http://inclusivesolutions.co.za"),
                    new MarkdownLink("Arabic - Consort World", "http://www.consortworld.com"),
                    new MarkdownLink("Czech - SPC", "http://www.alternativnikomunikace.cz"),
                    new MarkdownLink("Dutch (Belgium) - Skil Ate", "http://www.skilate.com"),
                    new MarkdownLink("Dutch (Netherlands) - Quo Vadis", "http://www.qvn.nl"),
                    new MarkdownLink("English (United Kingdom) - Lorladex", "http://www.assistive-vendor.example"),
                    new MarkdownLink("English (United States) - ZYGO-USA", "http://www.zygo-usa.com"),
                    new MarkdownLink("English (Australian) - ZYTEQ", "http://www.zyteq.com.au"),
                    new MarkdownLink("English (Canadian) - Bridges", "http://www.bridges-canada.com"),
                    new MarkdownLink("English (South Africa) - Inclusive Solutions", "http://inclusivesolutions.co.za"),
                    new MarkdownLink("Finnish - Kajo Apuvälineet", "http://www.kajo.fi"),
                    new MarkdownLink("French (France) - Cenomy", "http://www.cenomy.com"),
                    new MarkdownLink("French (Canadian) - Bridges", "http://www.bridges-canada.com"),
                    new MarkdownLink("German - Hidrex", "http://www.hidrex.de"),
                    new MarkdownLink("Greek - Ideasis", "http://www.ideasis.gr"),
                    new MarkdownLink("Hebrew - D-bur", "http://www.d-bur.com"),
                    new MarkdownLink("Italian - Hepicare", "http://www.helpicare.com"),
                    new MarkdownLink("Norwegian - Cognita", "http://cognita.no"),
                    new MarkdownLink("Polish - Harpo", "http://www.harpo.com.pl"),
                    new MarkdownLink("Portuguese (Portugal) - Anditec", "http://www.anditec.pt"),
                    new MarkdownLink("Portuguese (Brazil) - Tecassistiva", "http://www.tecassistiva.com.br"),
                    new MarkdownLink("Slovak - ADROS s.r.o., Specialne pomocky", "https://www.specialnepomocky.sk"),
                    new MarkdownLink("Spanish - BJ Adaptaciones", "http://bjadaptaciones.com"),
                    new MarkdownLink("Swedish - PICOMED", "http://www.picomed.se"),
                    new MarkdownLink("Welsh - Carys Pugh", "http://www.assistive-vendor.example")));

                //// Third party licences

                var commercial = new MarkdownHeading(T("Commercial licences", "About Window"), new MarkdownLink("Welderia speech", "http://www.britenia.com"),
                    new MarkdownLink("Booster Next FY font", "http://black-foundry.com"),
                        new MarkdownLink("CereProc speech", "http://www.cereproc.com"),
                        new MarkdownLink("METACOM Symbols © Greta Albrecht", "http://www.metacom-symbole.de"),
                        new MarkdownLink("Nuance speech", "http://www.nuance.com"),
                        new MarkdownLink("PCS symbols", "http://mayer-johnson.com"),
                        new MarkdownLink("SwiftKey text prediction", "http://www.swiftkey.com"),
                        new MarkdownLink("SymbolStix symbols", "http://www.n2y.com"),
                        new MarkdownLink("Widgit symbols © Widgit Software 2002-2018", "http://www.widgit.com"),
                        new MarkdownLink("MelmeDex", "https://www.melmedex.co.uk"),
                        new MarkdownLink(T("MelmeDex - Third Party Licenses", "About Window"), "https://www.melmedex.co.uk/third-party-packages"));

                // One open-source entry is plain MarkdownText with no link; every other entry in
                // the base list is a link.
                var opensource = new MarkdownHeading(T("Open source licences", "About Window"), new MarkdownLink("Dosis font", "http://scripts.sil.org/OFL"),
                        new MarkdownText("Medrano font"),
                        new MarkdownLink("Montserrat font", "http://scripts.sil.org/OFL"),
                        new MarkdownLink("Roboto font", "http://www.apache.org/licenses/LICENSE-2.0"),
                        new MarkdownLink("Short Stack font", "http://www.sorkintype.com"),
                        new MarkdownLink("Tawasol Symbols", "http://tawasolsymbols.org"),
                        new MarkdownLink("Json.NET", "http://opensource.org/licenses/MIT"),
                        new MarkdownLink("CommonMark.NET", "https://github.com/Knagis/CommonMark.NET/blob/master/LICENSE.md"),
                        new MarkdownLink("TagLib# Portable", "http://opensource.org/licenses/MIT"));

                // Platform-specific credits are appended to each heading's Items after
                // construction, and both headings are added to the collection only after this
                // block, so they arrive with the extra items already in place.
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    // Windows is the only platform that adds a commercial entry, placed after the
                    // eleven base commercial links.
                    commercial.Items.Add(new MarkdownLink("Sassoon font", "http://www.sassoonfont.co.uk"));

                    // The thirteen Windows-only open-source entries follow the nine base entries,
                    // in the order of these calls.
                    opensource.Items.Add(new MarkdownLink("Chromium Embedded Framework", "https://github.com/cefsharp/cef-binary/blob/master/LICENSE.txt"));
                    opensource.Items.Add(new MarkdownLink("Domainname-parser", "http://opensource.org/licenses/MIT"));
                    opensource.Items.Add(new MarkdownLink("FFmpeg", "https://git.ffmpeg.org/gitweb/ffmpeg.git/blob_plain/HEAD:/LICENSE.md"));
                    opensource.Items.Add(new MarkdownLink("Flag icons by GoSquared", "http://opensource.org/licenses/MIT"));
                    opensource.Items.Add(new MarkdownLink("Fluent Ribbon Control Suite", "https://github.com/fluentribbon/Fluent.Ribbon/blob/develop/License.txt"));
                    opensource.Items.Add(new MarkdownLink("NAudio", "http://naudio.codeplex.com/license"));
                    opensource.Items.Add(new MarkdownLink("NAudio.Lame", "https://github.com/Corey-M/NAudio.Lame/blob/Experimental/LICENSE"));
                    opensource.Items.Add(new MarkdownLink("OpenZWave", "http://www.gnu.org/licenses/lgpl.txt"));
                    opensource.Items.Add(new MarkdownLink("Readability", "https://code.google.com/p/arc90labs-readability"));
                    opensource.Items.Add(new MarkdownLink("Mailkit", "http://opensource.org/licenses/MIT"));
                    opensource.Items.Add(new MarkdownLink("SimpleWifi", "http://www.gnu.org/licenses/lgpl.txt"));
                    opensource.Items.Add(new MarkdownLink("WPFFolderBrowser", "http://wpffolderbrowser.codeplex.com/license"));
                    opensource.Items.Add(new MarkdownLink("XamlAnimatedGif", "http://www.apache.org/licenses/LICENSE-2.0"));

                }
                else if (PlatformUtility.PlatformType == PlatformType.iOS)
                {
                    // iOS adds five open-source entries; any platform other than Windows and iOS
                    // adds nothing to either heading.
                    opensource.Items.Add(new MarkdownLink("Asn1Net.Reader", "http://www.apache.org/licenses/LICENSE-2.0"));
                    opensource.Items.Add(new MarkdownLink("Splat", "http://opensource.org/licenses/MIT"));
                    opensource.Items.Add(new MarkdownLink("Error icon", "https://icons8.com/icon/12116/error"));
                    opensource.Items.Add(new MarkdownLink("Paint brush icon", "https://icons8.com/icon/4669/paint-brush"));
                    // A MarkdownTextRun combines a link, plain text and a second link into one
                    // item, so the attribution reads as a single line with two links.
                    opensource.Items.Add(new MarkdownTextRun(new MarkdownLink("More options icon by Freepik", "http://www.freepik.com"),
                        new MarkdownText(" from ", false),
                        new MarkdownLink("www.flaticon.com", "https://www.flaticon.com/free-icon/more-options_17764", null, false)));
                }

                // The commercial and open-source headings go last, after the development team and
                // translator sections.
                licences.Add(commercial);
                licences.Add(opensource);
                return licences;
            }
        }

        /// <summary>
        /// Noun project section header
        /// </summary>
        public String NounProjectSectionLabel { get { return T("Noun project", "About Window"); } }
        /// <summary>
        /// Noun project licence paragraph 1
        /// </summary>
        public String NounProjectLicenceText1 { get { return T("The following images have been used from", "About Window"); } }
        /// <summary>
        /// Noun project licence paragraph 2
        /// </summary>
        public String NounProjectLicenceText2 { get { return T("The Noun Project", "About Window"); } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="window"></param>
        public AboutTabViewModel(BrowserWindowViewModelBase window) : base(window) { }
            
        /// <summary>
        /// Runs before attempting to load the view
        /// </summary>
        /// <returns></returns>
        protected override async Task Initialization()
        {
            // Firmware is queried only on Windows, the same platform where Device shows the
            // firmware line; on other platforms _firmwareVersion stays null.
            if (PlatformUtility.PlatformType == PlatformType.Windows)
            {
                // _deviceInformation resolves the service again on each access through
                // GetServiceOrDefault; the awaited result is stored for the Device iterator to
                // read.
                _firmwareVersion = await _deviceInformation.GetDeviceFirmwareVersion();
            }
        }

        /// <summary>
        /// Joins the strings with the delimiter between neighbours and none after the last; for
        /// example ("\n", "a", "b", "c") gives "a\nb\nc", a single item gives only that item and an
        /// empty list gives an empty string.
        /// </summary>
        private string BuildTextForCopying(string delimiter, params string[] copyList)
        {
            var stringBuilder = new StringBuilder();

            for (int i = 0; i < copyList.Length; i++)
            {
                stringBuilder.Append(copyList[i]);

                // The check comes after the append, so the last item is written and the loop exits
                // before its delimiter; with two items the delimiter is written exactly once.
                if (i == copyList.Length - 1)
                {
                    break;
                }
                stringBuilder.Append(delimiter);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Helper for creating a TextAndSymbol from the given details
        /// </summary>
        /// <param name="name">Image title</param>
        /// <param name="author">Image author</param>
        /// <param name="image">Image path in the symbol library</param>
        /// <returns></returns>
        public TextAndSymbol CreateNounProjectLicence(string name, string author, string image)
        {
            // Formats the translated "{0} by {1}" pattern with the title and author and attaches a
            // library symbol whose reference is the image path after a fixed prefix; for example
            // ("Rain", "A", "x.png") gives "Rain by A" in English with the symbol "[GRID3X]x.png".
            return new TextAndSymbol
                (string.Format(T("{0} by {1}", "About Window"), name, author)
                , symbol: new LibrarySymbol($"[GRID3X]{image}"));
        }
    }
}
