/*
 * Holds a person's profile for data-bound views. A UserProfile object backs most properties: they
 * read and write its field Data values and announce changes through RaisePropertyChanged from
 * BaseViewModel. Swapping the whole profile re-announces every derived property, while each
 * single-field setter writes into the current profile and announces only itself. Country is
 * translated between the stored identifier constants and display names from AppResources. The
 * constructor seeds the profile, enables image choice and fills the occupation, state and country
 * pick lists through their backing fields, so no change events fire during construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JalreVo.Models;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// The nine derived properties (FullName, Image, Location, Email, Phone, Occupation, Country,
    /// City, State) all dereference UserProfile, so UserProfile must be non-null whenever any of
    /// them is read or bound. The constructor gives it an instance at start; FilePath, IsEdit,
    /// CanChooseImage and the three lists do not depend on it.
    /// </summary>
    public class PersonBaseViewModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Backing store for UserProfile, shared by every derived getter and setter. Writes through
        /// Occupation, Country, City and State change this object in place rather than replacing
        /// it.
        /// </summary>
        private UserProfile _userProfile;
        /// <summary>
        /// Pick-list contents, replaced only as whole lists through their properties. Those setters
        /// compare by reference, so a new list instance is needed for a change to be announced.
        /// </summary>
        private List<string> _occupations;
        private List<string> _states;
        private List<string> _countries;

        /// <summary>
        /// Image file path held only by this view model. Its setter compares case-insensitively, so
        /// two paths differing only in letter case count as the same value.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Edit-mode flag; within this class only its property reads or writes it.
        /// </summary>
        private bool _isEdit;
        /// <summary>
        /// Starts as true because the constructor sets it; a plain bool field would otherwise
        /// default to false.
        /// </summary>
        private bool _canChooseImage;

        /// <summary>
        /// Identifier written to UserProfile.Country when the United States name is chosen. The
        /// Country getter compares against it with string.Equals, which is ordinal and
        /// case-sensitive, so the stored value must match exactly to read back as United States.
        /// </summary>
        public const string USAId = "f13582dd-a8f5-4cc2-90db-e46c8f030118";
        /// <summary>
        /// Written to UserProfile.Country for every non-null Country value other than the
        /// AppResources.UnitedStates name. The getter never compares against it: any non-empty
        /// stored value other than USAId reads back as Puerto Rico.
        /// </summary>
        public const string PRId = "b733e853-5ad4-43f3-8f7b-e6b65912d7ce";

        #endregion

        #region Personal Information

        public UserProfile UserProfile
        {
            get => _userProfile;
            set
            {
                // object.Equals is true for the same reference or when both sides are null, and
                // otherwise defers to UserProfile's own Equals, so assigning an equal profile
                // leaves the field alone and raises nothing.
                if (object.Equals(_userProfile, value))
                {
                    return;
                }
                _userProfile = value;
                // Every derived property reads through UserProfile, so each one is re-announced
                // when the profile object is swapped.
                RaisePropertyChanged(PropertyNames.FullName);
                RaisePropertyChanged(PropertyNames.Image);
                RaisePropertyChanged(PropertyNames.Email);
                RaisePropertyChanged(PropertyNames.Phone);
                RaisePropertyChanged(PropertyNames.Occupation);
                RaisePropertyChanged(PropertyNames.Country);
                RaisePropertyChanged(PropertyNames.City);
                RaisePropertyChanged(PropertyNames.State);
                RaisePropertyChanged(nameof(Location));
                // UserProfile itself is announced last, after all the values derived from it.
                RaisePropertyChanged(PropertyNames.UserProfile);
            }
        }

        /// <summary>
        /// String concatenation treats a null part as empty, so two null names give a single space
        /// " ", and first name "X" with a null last name gives "X " with a trailing space.
        /// </summary>
        public string FullName => UserProfile.FirstNameField.Data + " " + UserProfile.LastNameField.Data;

        /// <summary>
        /// The fallback resource name is used only when Image is null; an empty string passes
        /// through unchanged.
        /// </summary>
        public string Image => UserProfile.Image ?? "ic_people_secondary";

        /// <summary>
        /// Read-only pass-through with no setter here, so it is re-announced only when UserProfile
        /// is swapped.
        /// </summary>
        public string Location => UserProfile.Location;

        /// <summary>
        /// Read-only, so bound views learn of a new email only through a profile swap.
        /// </summary>
        public string Email => UserProfile.EmailField.Data;

        /// <summary>
        /// Read-only like Email, and announced only when UserProfile changes.
        /// </summary>
        public string Phone => UserProfile.PhoneField.Data;

        public string Occupation
        {
            get => UserProfile.OccupationField.Data;
            set
            {
                // The comparison ignores case, so changing "chef" to "Chef" returns here without
                // writing the new casing into the profile and without raising an event.
                if (string.Equals(this.Occupation, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                // Writes into the shared profile object, so any other holder of the same
                // UserProfile instance sees the new value at once.
                UserProfile.OccupationField.Data = value;
                RaisePropertyChanged(PropertyNames.Occupation);
            }
        }

        public string Country
        {
            get
            {
                // A null or empty stored identifier reads back as an empty display name, not null.
                string result = string.Empty;
                if (!string.IsNullOrEmpty(UserProfile.Country))
                {
                    var el = UserProfile.Country;
                    // Any non-empty identifier other than USAId, whether PRId or any other string,
                    // reads back as the Puerto Rico name.
                    if (el.Equals(USAId))
                    {
                        result = AppResources.UnitedStates;
                    }
                    else
                    {
                        result = AppResources.PuertoRico;
                    }
                }

                return result;
            }
            set
            {
                // The guard compares display names, not identifiers. With USAId stored,
                // this.Country yields AppResources.UnitedStates, so assigning that same name again
                // returns early with no write and no event.
                if (string.Equals(this.Country, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // A null value leaves the stored identifier untouched but still falls through to
                // the change notification below.
                if (value != null)
                {
                    // This match is ordinal and case-sensitive, unlike the case-insensitive guard
                    // above. Every other non-null string, such as an empty string or any name not
                    // equal to AppResources.UnitedStates, stores PRId.
                    if (value.Equals(AppResources.UnitedStates))
                    {
                        UserProfile.Country = USAId;
                    }
                    else
                    {
                        UserProfile.Country = PRId;
                    }
                }
                // Raised after the stored identifier is updated, so listeners re-reading Country
                // get the new display name.
                RaisePropertyChanged(PropertyNames.Country);
            }
        }

        public string City
        {
            get => UserProfile.CityField.Data;
            set
            {
                // Same case-insensitive rule as Occupation: a change that only alters letter case
                // is dropped.
                if (string.Equals(this.City, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                UserProfile.CityField.Data = value;
                RaisePropertyChanged(PropertyNames.City);
            }
        }

        public string State
        {
            get => UserProfile.StateField.Data;
            set
            {
                // The value is not checked against States, so any string can be stored, and a
                // change in letter case alone is ignored.
                if (string.Equals(this.State, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                UserProfile.StateField.Data = value;
                RaisePropertyChanged(PropertyNames.State);
            }
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                // Compares the backing field directly; unlike the profile-based setters, this does
                // not read through UserProfile.
                if (string.Equals(this._filePath, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _filePath = value;
                RaisePropertyChanged(PropertyNames.FilePath);
            }
        }

        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                // Exact bool comparison: only a real flip writes the field and raises the event.
                if (this._isEdit == value)
                {
                    return;
                }
                _isEdit = value;
                RaisePropertyChanged(PropertyNames.IsEdit);
            }
        }

        public bool CanChooseImage
        {
            get => _canChooseImage;
            set
            {
                // Same flip-only guard as IsEdit; the field starts true from the constructor.
                if (this._canChooseImage == value)
                {
                    return;
                }
                _canChooseImage = value;
                RaisePropertyChanged(PropertyNames.CanChooseImage);
            }
        }

        public List<string> Occupations
        {
            get => _occupations;
            set
            {
                // List<T> does not override Equals, so this is a reference check. Assigning the
                // same instance returns early, and adding or removing items inside the current
                // list raises no event.
                if (object.Equals(Occupations, value))
                {
                    return;
                }
                _occupations = value;
                RaisePropertyChanged(PropertyNames.Occupations);
            }
        }

        public List<string> States
        {
            get => _states;
            set
            {
                // Reference comparison as for Occupations; only a different list instance is
                // stored and announced.
                if (object.Equals(States, value))
                {
                    return;
                }
                _states = value;
                RaisePropertyChanged(PropertyNames.States);
            }
        }

        public List<string> Countries
        {
            get => _countries;
            set
            {
                // Reference comparison as for Occupations; edits inside the existing list go
                // unannounced.
                if (object.Equals(Countries, value))
                {
                    return;
                }
                _countries = value;
                RaisePropertyChanged(PropertyNames.Countries);
            }
        }

        #endregion

        /// <summary>
        /// The three required services and the optional pageDialogService, which defaults to null,
        /// are passed to BaseViewModel unchanged.
        /// </summary>
        public PersonBaseViewModel(Prism.Navigation.INavigationService navigationService, JalreVo.Services.IApiManager apiManager, Acr.UserDialogs.IUserDialogs userDialogs, Prism.Services.IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Assigned through the field, not the property, so no PropertyChanged events fire
            // during construction, and the derived getters have a profile to read from the start.
            _userProfile = new UserProfile();
            _canChooseImage = true;

            // Fixed alphabetical list for the occupation picker; the Occupation setter accepts any
            // string and does not check it against these entries.
            _occupations = new List<string>
            {
            "3D animator",
            "Abattoir worker",
            "Aboriginal and Torres Strait Islander health worker",
            "Accountant (general)",
            "Accounts clerk",
            "Actor",
            "Actuary",
            "Acupuncturist",
            "Advertising specialist",
            "Aeronautical engineer",
            "Aeroplane pilot",
            "Aged care worker",
            "Agricultural consultant",
            "Agricultural engineer",
            "Agricultural scientist",
            "Air combat officer",
            "Air force - general entrant",
            "Air force technician/tradesperson",
            "Air traffic controller",
            "Air-conditioning and refrigeration mechanic",
            "Aircraft baggage handler and airline ground crew",
            "Aircraft maintenance engineer (avionics)",
            "Aircraft maintenance engineer (mechanical)",
            "Aircraft maintenance engineer (structural)",
            "Alarm, security or surveillance monitor",
            "Ambulance officer",
            "Anaesthetist",
            "Animal attendants and trainers",
            "Aquaculture farmer",
            "Arborist",
            "Archaeologist",
            "Architect",
            "Architectural draftsperson",
            "Archivist",
            "Army Soldier - Technician",
            "Army officer",
            "Art director (film, television, stage)",
            "Art teacher",
            "Auctioneer",
            "Audiologist",
            "Audiovisual technician",
            "Auditor (external and internal)",
            "Author",
            "Automotive electrician",
            "Baker",
            "Bank worker",
            "Bar attendant",
            "Barista",
            "Barrister",
            "Beauty therapist",
            "Beef cattle farmer",
            "Bicycle mechanic",
            "Binder and finisher",
            "Biomedical engineer",
            "Biosecurity officer",
            "Biotechnologist",
            "Boat builder and repairer",
            "Body artist or tattooist",
            "Boiler or engine operator",
            "Book or script editor",
            "Bookkeeper",
            "Bookmaker",
            "Botanist",
            "Brewer",
            "Bricklayer",
            "Broadcast transmitter operator",
            "Builder's Labourer",
            "Building insulation installer",
            "Building surveyor",
            "Bus driver",
            "Business machine mechanic",
            "Butcher or smallgoods maker",
            "Cabinetmaker",
            "Cafe or restaurant manager",
            "Call or contact centre operator",
            "Call or contact centre team leader",
            "Camera operator (film, television or video)",
            "Canvas goods fabricator",
            "Car park attendant",
            "Cardiologist",
            "Cardiothoracic surgeon",
            "Careers counsellor",
            "Carpenter",
            "Cartographer",
            "Chef",
            "Chemical engineer",
            "Chemist",
            "Chief executive or managing director",
            "Child care centre manager",
            "Child protection worker",
            "Chiropractor",
            "Cinema or theatre manager",
            "Civil celebrant",
            "Civil engineer",
            "Civil engineering draftsperson",
            "Civil engineering technician",
            "Clay, concrete, glass or stone machine operator",
            "Clinical haematologist",
            "Clinical psychologist",
            "Clothing production worker",
            "Coastal engineer",
            "Commercial cleaner",
            "Commercial housekeeper (hotel/motel room attendant)",
            "Commodities trader",
            "Communications operator",
            "Community corrections officer",
            "Community worker",
            "Computer engineer",
            "Computer-aided design (CAD) technician",
            "Concierge",
            "Concreter",
            "Confectionery maker",
            "Conference and event organiser",
            "Conservation Officer",
            "Conservator",
            "Construction estimator",
            "Construction project manager",
            "Construction rigger",
            "Contract Administrator",
            "Cook",
            "Copywriter",
            "Corporate general manager",
            "Counsellor",
            "Coxswain",
            "Crane chaser (dogger)",
            "Crane, hoist or lift operator",
            "Customer service manager",
            "Customs officer ",
            "Dairy cattle farmer",
            "Dancer or choreographer",
            "Debt collector",
            "Deck hand",
            "Delivery driver",
            "Dental assistant",
            "Dental hygienist",
            "Dental specialist",
            "Dental technician",
            "Dental therapist",
            "Dentist",
            "Dermatologist",
            "Developer programmer",
            "Diesel motor mechanic",
            "Dietitian",
            "Director (film, television, radio or stage)",
            "Disability services officer",
            "Disability worker",
            "Diver",
            "Diversional therapist",
            "Dog handler or trainer",
            "Domestic cleaner",
            "Doorperson or luggage porter",
            "Driller",
            "Drilling engineer",
            "Driving instructor",
            "Drug and alcohol counsellor",
            "Drycleaner",
            "Early childhood (pre-primary school) teacher",
            "Early childhood educator",
            "Earth science technician",
            "Earthmoving plant operator",
            "Economist",
            "Electorate officer",
            "Electrical engineer",
            "Electrical engineering draftsperson",
            "Electrical engineering technician",
            "Electrical linesworker",
            "Electrician (general)",
            "Electronic engineering technician",
            "Electronic equipment trades worker",
            "Electronic instrument trades worker (general)",
            "Electronics engineer",
            "Electroplater",
            "Embalmer",
            "Emergency medicine specialist",
            "Endocrinologist",
            "Engineering patternmaker",
            "Engraver",
            "Enrolled nurse",
            "Entertainer or variety artist",
            "Entrepreneur",
            "Environmental consultant",
            "Environmental engineer",
            "Environmental health officer",
            "Environmental manager",
            "Environmental research scientist",
            "Exercise scientist",
            "Facilities manager",
            "Farm manager",
            "Fashion designer",
            "Fast food cook",
            "Film and video producer",
            "Finance broker",
            "Financial institution branch manager",
            "Financial investment adviser",
            "Financial investment manager",
            "Fire fighter",
            "Fisheries officer",
            "Fishing hand",
            "Fitness instructor",
            "Flight attendant",
            "Floor finisher",
            "Florist",
            "Flying instructor",
            "Food processing worker",
            "Food technologist",
            "Forensic scientist",
            "Forklift driver",
            "Fruit and vegetable picker",
            "Funeral director",
            "Furniture finisher",
            "Furniture removalist",
            "Gallery or museum curator",
            "Gallery or museum guide",
            "Gallery or museum technician",
            "Game developer",
            "Gaming worker",
            "Gardener (general)",
            "Gasfitter",
            "Gastroenterologist",
            "General clerk",
            "General medical practitioner",
            "Geologist",
            "Geophysicist",
            "Geotechnical engineer",
            "Glazier",
            "Goldsmith",
            "Grain oilseed or pasture grower",
            "Grape grower",
            "Graphic designer",
            "Graphic pre-press trades worker",
            "Greenkeeper",
            "Gunsmith",
            "Gynaecologist",
            "Hairdresser",
            "Handyperson",
            "Health information manager",
            "Health promotion officer",
            "Helicopter pilot",
            "Historian",
            "Horse trainer",
            "Hospital pharmacist",
            "Hotel or motel manager",
            "Human resource adviser",
            "Human resource manager",
            "Hydrologist",
            "ICT business analyst",
            "ICT project manager",
            "ICT security specialist",
            "ICT support technician",
            "ICT systems test engineer",
            "Immigration officer (Border Force officer)",
            "Industrial designer",
            "Industrial engineer",
            "Industrial pharmacist",
            "Information technology administrator",
            "Insurance agent",
            "Insurance broker",
            "Intelligence officer",
            "Intensive care specialist",
            "Interior designer",
            "Interpreter",
            "Jewellery designer",
            "Jockey",
            "Joiner",
            "Journalist",
            "Judge",
            "Kitchenhand",
            "Laboratory manager",
            "Laboratory technician",
            "Landscape architect",
            "Landscape gardener",
            "Laundry worker (general)",
            "Law clerk",
            "Legal secretary",
            "Librarian",
            "Library assistant",
            "Library technician",
            "Lifeguard",
            "Light technician",
            "Locksmith",
            "Logistics clerk",
            "Machine shorthand reporter",
            "Maintenance planner",
            "Make up artist",
            "Marine biologist",
            "Marine fabricator",
            "Marine surveyor",
            "Market research analyst",
            "Marketing specialist",
            "Massage therapist",
            "Master fisher",
            "Materials engineer",
            "Materials recycler",
            "Materials technician",
            "Mathematician",
            "Meat inspector",
            "Mechanical engineer",
            "Mechanical engineering draftsperson",
            "Mechanical engineering technician",
            "Mechanical fitter",
            "Mechatronic engineer",
            "Medical administrator",
            "Medical diagnostic radiographer",
            "Medical laboratory scientist",
            "Medical oncologist",
            "Medical radiation therapist",
            "Member of parliament",
            "Mental health worker",
            "Metal engineering process worker",
            "Metal fabricator",
            "Metal machinist (first class)",
            "Metallurgist",
            "Meteorologist",
            "Meter reader",
            "Microbiologist",
            "Midwife",
            "Migration agent ",
            "Milliner",
            "Miner",
            "Mining engineer (excluding petroleum)",
            "Mining production manager",
            "Mining support worker",
            "Minister of religion",
            "Mixed crop and livestock farm worker",
            "Model",
            "Mortgage broker",
            "Motion picture projectionist",
            "Motor mechanic (general)",
            "Motorcycle mechanic",
            "Multimedia specialist",
            "Music teacher (private tuition)",
            "Musician (instrumental)",
            "Nanny",
            "Naturopath",
            "Naval architect",
            "Navy sailor",
            "Navy technician",
            "Network administrator",
            "Network engineer",
            "Neurologist",
            "Neurosurgeon",
            "Nuclear medicine technologist",
            "Nurse educator",
            "Nurse manager",
            "Nurse practitioner",
            "Nurseryperson",
            "Nursing clinical director",
            "Nursing support worker",
            "Nutritionist",
            "Obstetrician",
            "Occupational health and safety adviser",
            "Occupational therapist",
            "Office manager",
            "Offset printer",
            "Ophthalmologist",
            "Optical mechanic",
            "Optometrist",
            "Orthopaedic surgeon",
            "Orthoptist",
            "Orthotist or prosthetist",
            "Osteopath",
            "Otorhinolaryngologist",
            "Outdoor adventure instructor",
            "Paediatric surgeon",
            "Paediatrician",
            "Painting trades worker",
            "Panelbeater",
            "Park ranger",
            "Parking inspector",
            "Pastrycook",
            "Pathologist",
            "Patient care assistant",
            "Payroll clerk",
            "Personal assistant",
            "Pest controller",
            "Pet groomer",
            "Petroleum engineer",
            "Petrophysicist",
            "Pharmacist",
            "Pharmacologist",
            "Pharmacy technician",
            "Photographer",
            "Photographer's assistant",
            "Physical education (PE) teacher",
            "Physicist",
            "Physiotherapist",
            "Picture framer",
            "Plant mechanic",
            "Plastic and reconstructive surgeon",
            "Plastics technician",
            "Plumber (general)",
            "Podiatrist",
            "Police officer",
            "Policy analyst",
            "Political scientist",
            "Polymer factory worker",
            "Postal delivery officer",
            "Powder coater (spray painter)",
            "Power generation plant operator",
            "Precision instrument maker and repairer",
            "Primary school teacher",
            "Printing machinist",
            "Prison officer",
            "Private investigator",
            "Process engineer",
            "Process plant operator",
            "Product examiner",
            "Production manager (manufacturing)",
            "Production or plant engineer",
            "Project builder",
            "Project or program administrator",
            "Prop and scenery maker",
            "Property developer",
            "Property manager",
            "Psychiatrist",
            "Psychologist",
            "Public relations professional",
            "Publisher",
            "Quantity Surveyor",
            "Radiation oncologist",
            "Radio presenter",
            "Radio producer",
            "Radiologist",
            "Railway track worker",
            "Real estate representative",
            "Receptionist (general)",
            "Records manager",
            "Recreation officer ",
            "Recruitment consultant",
            "Recycling or rubbish collector",
            "Registered nurse (community health)",
            "Registered nurse (mental health)",
            "Registered nurse (overview)",
            "Renal medicine specialist",
            "Resident medical officer",
            "Retail buyer",
            "Retail manager (general)",
            "Retirement village manager",
            "Rheumatologist",
            "Road worker",
            "Roof plumber",
            "Roof tiler",
            "Safety inspector",
            "Sales and marketing manager",
            "Sales assistant (general)",
            "Sales representative",
            "Saw maker and repairer",
            "Sawmill or timber yard worker",
            "Scaffolder",
            "School principal",
            "Screen printer",
            "Seafood process worker",
            "Secondary school teacher",
            "Security officer",
            "Security systems installer",
            "Set designer",
            "Settlement agent",
            "Shearer",
            "Sheep farmer",
            "Sheetmetal trades worker",
            "Shelf filler",
            "Ship's engineer",
            "Ship's master",
            "Ship's officer",
            "Shoe repairer",
            "Shotfirer",
            "Signwriter",
            "Silversmith",
            "Social worker",
            "Software Engineer",
            "Soil scientist",
            "Soldier",
            "Solicitor",
            "Solid plasterer",
            "Sonographer",
            "Sound technician",
            "Special needs teacher",
            "Speech pathologist ",
            "Sports administrator",
            "Sports coach or instructor",
            "Sports development officer",
            "Sportsperson",
            "Statistician",
            "Steel fixer",
            "Stockbroking dealer",
            "Stonemason",
            "Storeperson",
            "Streetsweeper operator",
            "Structural engineer",
            "Stunt performer",
            "Supply and distribution manager",
            "Surgeon (general)",
            "Surveyor",
            "Surveyor's assistant",
            "Systems administrator",
            "Systems analyst",
            "Talent agent",
            "Taxi driver",
            "Teacher of the hearing impaired",
            "Teacher of the sight impaired",
            "Teachers' aide",
            "Technical cable jointer",
            "Telecommunications engineer",
            "Textile production worker",
            "Textile, clothing and footwear mechanic",
            "Thoracic medicine specialist",
            "Ticket collector or usher",
            "Tool pusher",
            "Tour guide",
            "Tourist information officer",
            "Trade union official",
            "Train controller",
            "Train driver",
            "Training and development professional",
            "Transit officer",
            "Translator",
            "Transport company manager",
            "Transport engineer",
            "Travel consultant",
            "Tree faller",
            "Truck driver (general)",
            "Turf grower",
            "Tyre fitter",
            "University lecturer",
            "Upholsterer",
            "Urban and regional planner",
            "Urologist",
            "Valuer",
            "Vascular surgeon",
            "Vehicle body builder",
            "Veterinarian",
            "Veterinary nurse",
            "Video editor",
            "Vineyard worker",
            "Visual arts and crafts professional",
            "Visual merchandiser",
            "Vocational Education and Training (VET) lecturer",
            "Waiter",
            "Wall and ceiling fixer",
            "Wall and floor tiler",
            "Warehouse administrator",
            "Waste water or water plant operator",
            "Watch and clock maker and repairer",
            "Water inspector",
            "Waterside worker",
            "Web designer",
            "Weight loss consultant",
            "Welder (first class) ",
            "Welfare centre manager",
            "Welfare worker",
            "Wine maker",
            "Wood machinist",
            "Wood turner",
            "Wool classer",
            "Youth worker",
            "Zoologist"
            };

            // Holds the 50 U.S. state names followed by 13 Puerto Rico municipality names, 63
            // entries in one list whatever country is selected.
            _states = new List<string>
            {
            "Alabama",
            "Alaska",
            "Arizona",
            "Arkansas",
            "California",
            "Colorado",
            "Connecticut",
            "Delaware",
            "Florida",
            "Georgia",
            "Hawaii",
            "Idaho",
            "Illinois",
            "Indiana",
            "Iowa",
            "Kansas",
            "Kentucky",
            "Louisiana",
            "Maine",
            "Maryland",
            "Massachusetts",
            "Michigan",
            "Minnesota",
            "Mississippi",
            "Missouri",
            "Montana",
            "Nebraska",
            "Nevada",
            "New Hampshire",
            "New Jersey",
            "New Mexico",
            "New York",
            "North Carolina",
            "North Dakota",
            "Ohio",
            "Oklahoma",
            "Oregon",
            "Pennsylvania",
            "Rhode Island",
            "South Carolina",
            "South Dakota",
            "Tennessee",
            "Texas",
            "Utah",
            "Vermont",
            "Virginia",
            "Washington",
            "West Virginia",
            "Wisconsin",
            "Wyoming",
            "Adjuntas",
            "Aguada",
            "Aguadilla",
            "Aguas Buenas",
            "Aibonito",
            "Añasco",
            "Arecibo",
            "Arroyo",
            "Barceloneta",
            "Barranquitas",
            "Bayamón",
            "Cabo Rojo",
            "Caguas",
            };

            // Display names for the country picker. The Country setter maps a choice by comparing
            // it with AppResources.UnitedStates, not with these entries.
            _countries = new List<string>
            {
                "United States",
                "Puerto Rico"
            };

            // FindAll builds the filtered list before AddRange runs, keeping only names that
            // States does not already contain. All 13 names here are already in the initializer
            // above, so the filter returns an empty list and States stays at 63 entries. The
            // Contains check is what keeps duplicates out if the two lists ever differ.
            this.States.AddRange(
            new List<string>
            {
                "Adjuntas",
                "Aguada",
                "Aguadilla",
                "Aguas Buenas",
                "Aibonito",
                "Añasco",
                "Arecibo",
                "Arroyo",
                "Barceloneta",
                "Barranquitas",
                "Bayamón",
                "Cabo Rojo",
                "Caguas",
            }.FindAll(s => !this.States.Contains(s)));
        }
    }
}
