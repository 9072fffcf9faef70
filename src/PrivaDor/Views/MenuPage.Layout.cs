/*
 * Builds the side menu's view tree in code. A two-column top grid holds a tappable backdrop image
 * across both columns and, in the wider column, a three-row panel: a greeting header, a set of
 * fixed links, and a scrolling list of four collapsible sections. Label text, visibility, margins
 * and the rotation of each arrow come from bindings on the binding context. Small static factories
 * give every label, arrow, separator and section the same style and tap wiring. Named elements are
 * then registered in the view's name scope, and the top grid becomes Content.
 */
namespace PrivaDor.Views {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class MenuPage : ContentView {

        private Grid TopGrid;
        private Image BlackImage;
        private Grid RootGrid;
        private Label GuestNameLbl;
        private Label MyAccountLbl;
        private Label OrderTrackerLbl;
        private ScrollView MenuScrollView;
        private Label OurStoryLbl;
        private Image OurStoryToggleImg;
        private Label ContactLbl;
        private Image ConatctToggleImg;
        private Label OurRestaurantLbl;
        private Image OurRestaurantToggleImg;
        private Label CommunityInvolvementLbl;
        private Image CommunityInvolvementToggleImg;

        /// <summary>
        /// The fields stay null until this runs. RootGrid is added after BlackImage, so it is drawn
        /// over column 0 and leaves the backdrop exposed only in the 15-star column.
        /// </summary>
        private void InitializeComponent() {
            TopGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            TopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(85) });
            TopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(15) });

            BlackImage = new Image {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(BlackImage, 0);
            Grid.SetColumnSpan(BlackImage, 2);
            BlackImage.SetBinding(Image.SourceProperty, "MenuBackgroundColorSrc");
            AddTap(BlackImage, OnBlackImageTapped);
            TopGrid.Children.Add(BlackImage);

            RootGrid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };
            Grid.SetColumn(RootGrid, 0);
            RootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var backgroundImage = new Image {
                Source = ImageSource.FromFile("sliderbg"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill,
                Margin = new Thickness(0, -8, 0, 0)
            };
            Grid.SetRow(backgroundImage, 0);
            Grid.SetRowSpan(backgroundImage, 3);
            RootGrid.Children.Add(backgroundImage);

            // Greeting header
            var headerGrid = new Grid { Margin = new Thickness(10, 20, 10, 20) };
            Grid.SetRow(headerGrid, 0);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(8) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(4) });

            var welcomeLbl = new Label { Text = "Welcome", HorizontalOptions = LayoutOptions.FillAndExpand };
            welcomeLbl.SetDynamicResource(VisualElement.StyleProperty, "FontLabelBoldName");
            Grid.SetRow(welcomeLbl, 0);
            Grid.SetColumn(welcomeLbl, 0);
            headerGrid.Children.Add(welcomeLbl);

            GuestNameLbl = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
            GuestNameLbl.SetBinding(Label.TextProperty, "SignInText");
            GuestNameLbl.SetDynamicResource(VisualElement.StyleProperty, "FontLabelBoldName");
            Grid.SetRow(GuestNameLbl, 1);
            Grid.SetColumn(GuestNameLbl, 0);
            headerGrid.Children.Add(GuestNameLbl);

            var userImage = new Image {
                Source = ImageSource.FromFile("user"),
                HeightRequest = 65,
                WidthRequest = 55,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(userImage, 1);
            Grid.SetRow(userImage, 0);
            Grid.SetRowSpan(userImage, 2);
            headerGrid.Children.Add(userImage);

            RootGrid.Children.Add(headerGrid);

            // Main links
            var linksGrid = new Grid { Margin = new Thickness(10), RowSpacing = 0 };
            Grid.SetRow(linksGrid, 1);
            for (int i = 0; i < 5; i++) {
                linksGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var signInLbl = CreateBoldLabel(null);
            signInLbl.SetBinding(Label.TextProperty, "SignInLblTxt");
            signInLbl.Margin = new Thickness(0, 0, 0, 20);
            AddTap(signInLbl, SignInTapped);
            Grid.SetRow(signInLbl, 0);
            linksGrid.Children.Add(signInLbl);

            var ourMenuLbl = CreateBoldLabel("Our Menu");
            ourMenuLbl.Margin = new Thickness(0, 0, 0, 20);
            AddTap(ourMenuLbl, HomeTapped);
            Grid.SetRow(ourMenuLbl, 1);
            linksGrid.Children.Add(ourMenuLbl);

            MyAccountLbl = CreateBoldLabel("My Account");
            MyAccountLbl.SetBinding(VisualElement.IsVisibleProperty, "IsMyAccountVisible");
            MyAccountLbl.SetBinding(View.MarginProperty, "MyAccountLblMargin");
            AddTap(MyAccountLbl, MyAccountTapped);
            Grid.SetRow(MyAccountLbl, 2);
            linksGrid.Children.Add(MyAccountLbl);

            OrderTrackerLbl = CreateBoldLabel("Order Tracker");
            OrderTrackerLbl.SetBinding(VisualElement.IsVisibleProperty, "IsMyAccountVisible");
            OrderTrackerLbl.SetBinding(View.MarginProperty, "OrderTrackerLblMargin");
            AddTap(OrderTrackerLbl, OrderTrackerTapped);
            Grid.SetRow(OrderTrackerLbl, 3);
            linksGrid.Children.Add(OrderTrackerLbl);

            var linksSeparator = CreateSeparator();
            linksSeparator.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(linksSeparator, 4);
            linksGrid.Children.Add(linksSeparator);

            RootGrid.Children.Add(linksGrid);

            // Scrollable sections
            MenuScrollView = new ScrollView();
            Grid.SetRow(MenuScrollView, 2);

            var sectionsGrid = new Grid();
            for (int i = 0; i < 8; i++) {
                sectionsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // Our Story
            var ourStoryGrid = CreateSectionGrid(0, OurStoryToggleImgTapped);
            OurStoryLbl = CreateSectionHeader("Our Story");
            ourStoryGrid.Children.Add(OurStoryLbl);
            OurStoryToggleImg = CreateToggleImage("OurStoryToggleImgRotationValue", OurStoryToggleImgTapped);
            ourStoryGrid.Children.Add(OurStoryToggleImg);
            ourStoryGrid.Children.Add(CreateSectionSeparator());
            sectionsGrid.Children.Add(ourStoryGrid);

            var ourStoryDetails = CreateDetailsStack(1, "OurStoryDetailsVisible");
            ourStoryDetails.Children.Add(CreateLinkLabel("About TORMENEX", AboutTORMENEXTapped));
            ourStoryDetails.Children.Add(CreateLinkLabel("Careers", CareersTapped));
            ourStoryDetails.Children.Add(CreateLinkLabel("Our Blog", OurBlogTapped));
            ourStoryDetails.Children.Add(CreateLinkLabel("Our Taste", OurTasteTapped));
            ourStoryDetails.Children.Add(CreateLinkLabel("Digital Gift Cards", DigitalGiftCardsTapped));
            ourStoryDetails.Children.Add(CreateLinkLabel("Become a Franchisee", BecomeAFranchiseeTapped));
            sectionsGrid.Children.Add(ourStoryDetails);

            // Contact
            var contactGrid = CreateSectionGrid(2, ContactsToggleImgTapped);
            ContactLbl = CreateSectionHeader("Contact Us");
            contactGrid.Children.Add(ContactLbl);
            ConatctToggleImg = CreateToggleImage("ContactToggleImgRotationValue", ContactsToggleImgTapped);
            contactGrid.Children.Add(ConatctToggleImg);
            contactGrid.Children.Add(CreateSectionSeparator());
            sectionsGrid.Children.Add(contactGrid);

            var contactDetails = CreateDetailsStack(3, "ContactDetailsVisible");
            contactDetails.Children.Add(CreateLinkLabel("Contact Us", ContactUsTapped));
            contactDetails.Children.Add(CreateLinkLabel("Facebook", FacebookTapped));
            contactDetails.Children.Add(CreateLinkLabel("Twitter", TwitterTapped));
            contactDetails.Children.Add(CreateLinkLabel("You Tube", YouTubeTapped));
            contactDetails.Children.Add(CreateLinkLabel("Instagram", InstagramTapped));
            contactDetails.Children.Add(CreateLinkLabel("TORMENEX Listens", TORMENEXListensTapped));
            sectionsGrid.Children.Add(contactDetails);

            // Our Restaurants
            var ourRestaurantGrid = CreateSectionGrid(4, OurRestaurantToggleImgTapped);
            OurRestaurantLbl = CreateSectionHeader("Find a TORMENEX");
            ourRestaurantGrid.Children.Add(OurRestaurantLbl);
            OurRestaurantToggleImg = CreateToggleImage("OurRestaurantToggleImgRotationValue", OurRestaurantToggleImgTapped);
            ourRestaurantGrid.Children.Add(OurRestaurantToggleImg);
            ourRestaurantGrid.Children.Add(CreateSectionSeparator());
            sectionsGrid.Children.Add(ourRestaurantGrid);

            var ourRestaurantDetails = CreateDetailsStack(5, "OurRestaurantDetailsVisible");
            ourRestaurantDetails.Children.Add(CreateLinkLabel("Find a Restaurant", FindARestaurantTapped));
            ourRestaurantDetails.Children.Add(CreateLinkLabel("Restaurants With Generators", RestaurantsWithGeneratorsTapped));
            ourRestaurantDetails.Children.Add(CreateLinkLabel("Terms And Conditions", TermsAndConditionsTapped));
            ourRestaurantDetails.Children.Add(CreateLinkLabel("Privacy Policy", PrivacyPolicyTapped));
            sectionsGrid.Children.Add(ourRestaurantDetails);

            // Community Involvement
            var communityGrid = CreateSectionGrid(6, CommunityInvolvementToggleImgTapped);
            CommunityInvolvementLbl = CreateSectionHeader("Community Involvement");
            communityGrid.Children.Add(CommunityInvolvementLbl);
            CommunityInvolvementToggleImg = CreateToggleImage("CommunityInvolvementToggleImgRotationValue", CommunityInvolvementToggleImgTapped);
            communityGrid.Children.Add(CommunityInvolvementToggleImg);
            communityGrid.Children.Add(CreateSectionSeparator());
            sectionsGrid.Children.Add(communityGrid);

            var communityDetails = CreateDetailsStack(7, "CommunityInvolvementDetailsVisible");
            communityDetails.Children.Add(CreateLinkLabel("Add Hope", AddHopeTapped));
            communityDetails.Children.Add(CreateLinkLabel("Mini-Cricket", MiniCricketTapped));
            sectionsGrid.Children.Add(communityDetails);

            MenuScrollView.Content = sectionsGrid;
            RootGrid.Children.Add(MenuScrollView);

            TopGrid.Children.Add(RootGrid);

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "TopGrid", TopGrid);
            RegisterName(nameScope, "BlackImage", BlackImage);
            RegisterName(nameScope, "RootGrid", RootGrid);
            RegisterName(nameScope, "GuestNameLbl", GuestNameLbl);
            RegisterName(nameScope, "MyAccountLbl", MyAccountLbl);
            RegisterName(nameScope, "OrderTrackerLbl", OrderTrackerLbl);
            RegisterName(nameScope, "MenuScrollView", MenuScrollView);
            RegisterName(nameScope, "OurStoryLbl", OurStoryLbl);
            RegisterName(nameScope, "OurStoryToggleImg", OurStoryToggleImg);
            RegisterName(nameScope, "ContactLbl", ContactLbl);
            RegisterName(nameScope, "ConatctToggleImg", ConatctToggleImg);
            RegisterName(nameScope, "OurRestaurantLbl", OurRestaurantLbl);
            RegisterName(nameScope, "OurRestaurantToggleImg", OurRestaurantToggleImg);
            RegisterName(nameScope, "CommunityInvolvementLbl", CommunityInvolvementLbl);
            RegisterName(nameScope, "CommunityInvolvementToggleImg", CommunityInvolvementToggleImg);

            Content = TopGrid;
        }

        /// <summary>
        /// Sets StyleId only when it is unset, so an id assigned earlier survives.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Widths are relative: Star(85) and Star(15) split the width 85:15, and Star(8) with
        /// Star(4) gives two thirds and one third.
        /// </summary>
        private static GridLength Star(double value) {
            return new GridLength(value, GridUnitType.Star);
        }

        /// <summary>
        /// Each call adds a new single-tap recognizer, so a view passed twice would fire the
        /// handler twice.
        /// </summary>
        private static void AddTap(View view, EventHandler handler) {
            var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer.Tapped += handler;
            view.GestureRecognizers.Add(tapGestureRecognizer);
        }

        private static Label CreateBoldLabel(string text) {
            var label = new Label {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // A null text leaves Text unset, so the sign-in label's binding alone supplies it.
            if (text != null) {
                label.Text = text;
            }
            label.SetDynamicResource(VisualElement.StyleProperty, "FontLabelBold");
            return label;
        }

        private static Label CreateSectionHeader(string text) {
            var label = CreateBoldLabel(text);
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 0);
            return label;
        }

        private static Label CreateLinkLabel(string text, EventHandler handler) {
            var label = new Label {
                Text = text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "FontLabelThin");
            AddTap(label, handler);
            return label;
        }

        /// <summary>
        /// Row 0 holds the header and arrow, and row 1 holds the separator. The 8:2 columns give
        /// the arrow the right fifth. The whole grid gets the same handler as its arrow.
        /// </summary>
        private static Grid CreateSectionGrid(int row, EventHandler handler) {
            var grid = new Grid { Margin = new Thickness(10), RowSpacing = 20 };
            Grid.SetRow(grid, row);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(8) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(2) });
            AddTap(grid, handler);
            return grid;
        }

        /// <summary>
        /// The arrow's angle follows the bound property, so the view model turns it when a section
        /// opens or closes.
        /// </summary>
        private static Image CreateToggleImage(string rotationPath, EventHandler handler) {
            var image = new Image {
                Source = ImageSource.FromFile("toggle2"),
                HeightRequest = 12,
                WidthRequest = 12,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 1);
            image.SetBinding(VisualElement.RotationProperty, rotationPath);
            AddTap(image, handler);
            return image;
        }

        /// <summary>
        /// A 0.5-unit BoxView draws a hairline rule.
        /// </summary>
        private static BoxView CreateSeparator() {
            return new BoxView {
                HeightRequest = 0.5,
                Color = Color.FromHex("#CCCCCC"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Spans both columns beneath the header row.
        /// </summary>
        private static BoxView CreateSectionSeparator() {
            var separator = CreateSeparator();
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            return separator;
        }

        /// <summary>
        /// Callers pass the odd row (1, 3, 5 or 7) just after the matching header. The bound flag
        /// then shows or hides the links.
        /// </summary>
        private static StackLayout CreateDetailsStack(int row, string visiblePath) {
            var stack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 0, 10, 10),
                Spacing = 20
            };
            Grid.SetRow(stack, row);
            stack.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return stack;
        }
    }
}
