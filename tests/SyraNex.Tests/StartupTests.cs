using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace SyraNex.Tests
{
    /// <summary>
    /// OnStartup as Revit calls it, on system XML of the test's own (written where SystemData reads it).
    /// The items are text boxes and combo boxes: a button's image step needs WPF, which Mono lacks.
    /// </summary>
    public class StartupTests
    {
        /// <summary>
        /// Every Start overwrites this one file, so each test must write its XML before OnStartup
        /// reads it.
        /// </summary>
        private static readonly string SystemXmlPath = Path.Combine(SystemData.ExecutePath, "Config", "SyraNexSystem.xml");

        private static UIControlledApplication Start(string panelXml, out Result result)
        {
            File.WriteAllText(SystemXmlPath,
                "<system><menu><tab name='T' text='Tab'><panel name='P' text='Panel'>" + panelXml +
                "</panel></tab></menu><parameters><parameter name='AppName' value='Test' /></parameters></system>");
            var application = (IExternalApplication)Activator.CreateInstance(
                typeof(SystemData).Assembly.GetType("SyraNex.SyraNexApplication", true));
            var uicApplication = new UIControlledApplication();
            // Starts at Failed, so a swallowed Mono exception leaves the result at Failed; the
            // slide-out test adds a button and so discards result.
            result = Result.Failed;
            try
            {
                result = application.OnStartup(uicApplication);
            }
            catch (FileNotFoundException) when (Type.GetType("Mono.Runtime") != null)
            {
                // Under Mono a button stops at its image step (PresentationCore); what came before stays.
            }
            return uicApplication;
        }

        private static RibbonPanel Panel(UIControlledApplication uicApplication) => uicApplication.GetRibbonPanels("Tab").Single();

        [Fact]
        public void ItemsFollowTheXmlOrderAndDebugItemsAreHidden()
        {
            // The layout is a, separator, b, c: four entries. The item with mode 'debug' is
            // dropped, but the one with mode 'Debug' stays, so only exact lowercase hides an item.
            var ribbon = Start("<text name='a' /><separator /><combo name='b' /><text name='hidden' mode='debug' /><text name='c' mode='Debug' />", out Result result);

            Assert.Equal(Result.Succeeded, result);
            var layout = Panel(ribbon).Layout;
            Assert.Equal(new[] { RibbonPanelEntryKind.Item, RibbonPanelEntryKind.Separator, RibbonPanelEntryKind.Item, RibbonPanelEntryKind.Item },
                layout.Select(e => e.Kind).ToArray());
            Assert.Equal(new[] { "a", "b", "c" }, Panel(ribbon).GetItems().Select(i => i.Name));
        }

        [Theory]
        [InlineData(1, RibbonPanelEntryKind.Item, 1)]
        [InlineData(2, RibbonPanelEntryKind.Stack, 2)]
        [InlineData(4, RibbonPanelEntryKind.Stack, 3)]
        public void StackOfOneIsAPlainItemAndAStackHoldsAtMostThree(int children, RibbonPanelEntryKind kind, int built)
        {
            // For example, with children 4 the stack lists t1 to t4, but only t1 to t3 are built;
            // with children 1 the entry is a plain Item.
            string stack = "<stack>" + string.Concat(Enumerable.Range(1, children).Select(i => $"<text name='t{i}' />")) + "</stack>";
            var ribbon = Start(stack, out Result result);

            Assert.Equal(Result.Succeeded, result);
            var entry = Panel(ribbon).Layout.Single();
            Assert.Equal(kind, entry.Kind);
            Assert.Equal(Enumerable.Range(1, built).Select(i => $"t{i}"), entry.Items.Select(i => i.Name));
        }

        [Fact]
        public void SlideOutTakesOnlyItsButtonsAfterThePanelItems()
        {
            // The text box inside the slide-out is dropped, and the panel item a comes before the
            // slide-out's button s in GetItems.
            var ribbon = Start("<slideOut><text name='notAButton' /><button name='s' text='S' command='SyraNex.Features.UpdateCheck.UpdateCheckCommand' /></slideOut><text name='a' />", out _);

            var items = Panel(ribbon).GetItems();
            Assert.Equal(new[] { "a", "s" }, items.Select(i => i.Name));
            Assert.False(items[0].IsInSlideOut);
            var button = Assert.IsType<PushButton>(items[1]);
            Assert.True(button.IsInSlideOut);
            Assert.Equal("SyraNex.Features.UpdateCheck.UpdateCheckCommand", button.ClassName);
        }

        [Fact]
        public void FailedSystemDataReturnsFailedWithNoRibbon()
        {
            // The unclosed tag makes the XML unreadable, so SystemData fails and no tab is
            // created.
            var ribbon = Start("<text name='a' /><unclosed>", out Result result);

            Assert.Equal(Result.Failed, result);
            Assert.False(SystemData.IsOk);
            Assert.Empty(ribbon.RibbonTabs);
        }

        [Fact]
        public void LicenceGatedCommandIsRefusedAsUnlicensed()
        {
            Start("<text name='a' />", out Result result);
            Assert.Equal(Result.Succeeded, result);
            Assert.NotNull(Application.LicenseManager);

            // No licence has been set up, so IsLicensed is false and the command reports itself
            // unavailable.
            var document = new Document();
            var uiApplication = new UIApplication(document.Application) { ActiveUIDocument = new UIDocument(document) };
            Assert.False(Application.IsLicensed());
            Assert.False(new Features.UpdateCheck.UpdateCheckCommand().IsCommandAvailable(uiApplication, new CategorySet()));
        }
    }
}
