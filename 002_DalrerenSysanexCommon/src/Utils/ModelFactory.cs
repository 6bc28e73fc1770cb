/*
 * Builds fake model objects for tests with the Bogus library, using one configured Faker per model
 * type plus a fixed set of test users created once per process. Callers go through the Next
 * methods, which call Generate and then overwrite link fields such as customer, client,
 * peripheral, author or user ids from their arguments. Next<T> and Next(Type) pick the right
 * method from a type. Ids and timestamps come from static counters and a static clock shared by
 * every instance, each behind its own lock, so values stay distinct across instances and threads
 * in one process. NextCreated blocks to keep timestamps at least 200 ms apart, so every faker that
 * uses it slows generation in proportion to the objects made.
 */
using Bogus;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Testing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bogus.DataSets;

namespace Dalreren.Sysanex.Common.Utils;

public class ModelFactory
{
    /// <summary>
    /// Each counter has its own lock, so NextId, NextDigitId and NextPeripheralId never wait on
    /// each other, only on concurrent callers of the same method.
    /// </summary>
    private static readonly object tickLock = new object();
    private static readonly object digitTickLock = new object();
    private static readonly object peripheralIdLock = new object();
    /// <summary>
    /// Captured once when the type initializes and then constant, so within a process uniqueness of
    /// NextId and NextDigitId rests entirely on their counters, while the ticks part varies between
    /// runs.
    /// </summary>
    private static readonly long ticks = DateTime.UtcNow.Ticks;
    private static long uid = 0;
    private static long did = 0;
    /// <summary>
    /// NextPeripheralId increments before reading, so the first peripheral id handed out is
    /// "390002", not "390001".
    /// </summary>
    private static long pid = 390001;

    /// <summary>
    /// Initialized per instance, but it draws ids and timestamps from the static helpers, so two
    /// factories never produce the same peripheral id. NextPeripheral overwrites the CustomerId set
    /// here.
    /// </summary>
    public Faker<Peripheral> PeripheralFaker = new Faker<Peripheral>()
        .CustomInstantiator(f =>
        {
            var peripheral = new Peripheral(NextPeripheralId())
            {
                CustomerId = "271828",
                Manufacturer = "Norrinor",
                Created = NextCreated()
            };
            return peripheral;
        });

    /// <summary>
    /// Keyed by role name and filled by the static constructor. NextSyncPacket relies on the
    /// "Admin" entry existing.
    /// </summary>
    public static Dictionary<string, User> TestUsers { get; } = new Dictionary<string, User>();
    private static readonly object prefixLock = new object();
    /// <summary>
    /// Grows with every NextPrefix call and is never cleared, so a prefix is returned at most once
    /// per process.
    /// </summary>
    private static readonly List<string> prefixes = new List<string>();
    private static readonly Faker prefixFaker = new Faker("en");
    private static readonly object atLock = new object();
    private static readonly string[] genders = { "Male", "Female" };
    /// <summary>
    /// Starts at type initialization time, so the first NextCreated call may already wait up to 200
    /// ms.
    /// </summary>
    private static DateTime lastCreated_ = DateTime.UtcNow;
    public readonly Faker<Country> CountryFaker;
    public readonly Faker<TranslationTerm> TranslationTermFaker;
    public readonly Faker<Translation> TranslationFaker;
    public readonly Faker<Setting> SettingFaker;
    public readonly Faker<VariableType> VariableTypeFaker;
    public readonly Faker<Document> DocumentFaker;
    public readonly Faker<Language> LanguageFaker;
    public readonly Faker<User> UserFaker;
    public readonly Faker<Client> ClientFaker;
    public readonly Faker<Report> ReportFaker;
    public readonly Faker<Event> EventFaker;
    public readonly Faker<EventType> EventTypeFaker;
    public readonly Faker<Firmware> FirmwareFaker;
    public readonly Faker<Variable> VariableFaker;
    public readonly Faker<Customer> CustomerFaker;
    public readonly Faker<TestResult> TestResultFaker;
    public readonly Faker<BaseModel> BaseModelFaker;

    /// <summary>
    /// Runs once per process. Each user's Id is derived from a CRC32 of the role name, so the same
    /// role yields the same Id on every run, and tests can depend on it.
    /// </summary>
    static ModelFactory()
    {
        foreach (string role in new[] { "Admin", "Author", "Editor", "Reader", "Submitter", "Translator", "LogicExpert", "ToolboxExpert", "LogicUser", "ToolboxUser" })
        {
            var user = new User()
            {
                Created = DateTime.UtcNow,
                CountryId = "IS",
                CustomerId = "271828",
                Email = ("tst_" + role + "@example.com").ToUpper(),
                PasswordHash = "tst_" + role.ToLower() + "_42",
                First = "Test User",
                Last = role,
                Id = NumberUtils.Int2Guid((int)CRC32Utils.CRC32(role)).ToString()
            };
            // Dictionary.Add throws on a repeated key, so each role in the array must be distinct.
            TestUsers.Add(role, user);
        }
    }

    /// <summary>
    /// Bogus runs a faker's CustomInstantiator first and then its RuleFor rules in the order they
    /// are declared. A rule can therefore overwrite an instantiator value, and a rule taking (f, x)
    /// sees fields set by earlier rules.
    /// </summary>
    public ModelFactory()
    {
        CountryFaker = new Faker<Country>()
            .CustomInstantiator(f => new Country()
            {
                Created = NextCreated()
            })
            .RuleFor(country => country.Id, f => f.Random.String2(4, "abcdefghijklmnopqrstuvwxyz"));

        TranslationTermFaker = new Faker<TranslationTerm>()
            .CustomInstantiator(f => new TranslationTerm
            {
                Modified = NextCreated(),
                Id = NextId()
            })
            .RuleFor(
                translationTerm => translationTerm.Text, faker =>
                    faker.Random.String2(GetRandomNumber(), "abcdefghijklmnopqrstuvwxyz"));

        TranslationFaker = new Faker<Translation>()
            .CustomInstantiator(f => new Translation
            {
                Modified = NextCreated(),
                Id = NextId()
            })
            .RuleFor(t => t.Text, f => f.Random.String2(GetRandomNumber(), "abcdefghijklmnopqrstuvwxyz"))
            .RuleFor(t => t.TranslationTermId, f => f.Random.String2(GetRandomNumber(), "abcdefghijklmnopqrstuvwxyz"))
            .RuleFor(t => t.LanguageId, f => f.Random.String2(5, "abcdefghijklmnopqrstuvwxyz"));

        SettingFaker = new Faker<Setting>()
            .CustomInstantiator(f => new Setting()
            {
                Created = NextCreated(),
                Modified = NextCreated(),
                Id = NextId(),
            });

        // Has no instantiator, so it never touches NextCreated. Its Id spans the whole long range,
        // including negatives.
        VariableTypeFaker = new Faker<VariableType>()
            .RuleFor(v => v.Id, f => f.Random.Long(long.MinValue, long.MaxValue));

        DocumentFaker = new Faker<Document>()
            .CustomInstantiator(f => new Document()
            {
                Created = NextCreated(),
                Id = NextId(),
                MimeType = "text/html"
            })
            .RuleFor(p => p.Name, f => f.Lorem.Word() + ".html")
            .RuleFor(p => p.Content, f => System.Text.Encoding.ASCII.GetBytes("<html><body>" + f.Lorem.Text() + "</body></html>"));

        LanguageFaker = new Faker<Language>()
            .CustomInstantiator(f => new Language()
            {
                Created = NextCreated()
            })
            .RuleFor(u => u.Name, faker => faker.Random.AlphaNumeric(10))
            .RuleFor(u => u.NativeName, faker => faker.Random.AlphaNumeric(20))
            .RuleFor(u => u.Id, (faker, u) => "x" + faker.Random.AlphaNumeric(5));

        // The Created rule below runs after the instantiator and replaces its NextCreated value
        // with a date anywhere in the DateTime range. NextCreated is still called, so each user
        // still waits for the timestamp spacing.
        UserFaker = new Faker<User>()
            .CustomInstantiator(f =>
            {
                var user = new User()
                {
                    Created = NextCreated()
                };
                return user;
            })
            .RuleFor(u => u.Id, (f, u) => NextId())
            .RuleFor(u => u.Email, (f, u) => "tst_" + f.Internet.Email(u.First, u.Last))
            .RuleFor(u => u.CountryId, (f, u) => f.Address.CountryCode())
            .RuleFor(u => u.CustomerId, f => f.Random.String2(GetRandomNumber(), "abcdefghijklmnopqrstuvwxyz"))
            .RuleFor(u => u.Created, f => f.Date.Between(DateTime.MinValue, DateTime.MaxValue));

        ClientFaker = new Faker<Client>()
            .CustomInstantiator(
                f => new Client()
                {
                    Created = NextCreated(),
                    Id = NextId()
                }
            )
            .RuleFor(c => c.Type, f => f.PickRandom("iPad", "iPhone"))
            .RuleFor(c => c.Name, (f, c) => "My " + c.Type);

        ReportFaker = new Faker<Report>()
            .CustomInstantiator(f =>
                new Report()
                {
                    Created = NextCreated(),
                    Id = NextId()
                }
            )
            .RuleFor(c => c.Description, f => f.Lorem.Sentence((int?)null, 0))
            .RuleFor(c => c.Name, f => f.Name.FullName());

        EventFaker = new Faker<Event>()
            .CustomInstantiator(f =>
                new Event()
                {
                    Created = NextCreated(),
                    Id = NextId()
                }
            )
            .RuleFor(c => c.ErrCode, f => (f.Random.UInt() % 1024).ToString())
            .RuleFor(c => c.EventTypeId, f => (long)(int)f.PickRandom<ClientEventType>())
            .RuleFor(c => c.What, f => f.Hacker.Phrase());

        EventTypeFaker = new Faker<EventType>()
            .CustomInstantiator(f =>
                new EventType()
                {
                    Id = Convert.ToInt64(NextDigitId())
                }
            )
            .RuleFor(c => c.Description, f => f.Lorem.Paragraph())
            .RuleFor(c => c.Name, f => f.Name.FirstName());

        FirmwareFaker = new Faker<Firmware>()
            .CustomInstantiator(f =>
                new Firmware()
                {
                    Created = NextCreated(),
                    Id = Guid.NewGuid()
                }
            )
            .RuleFor(p => p.Content, f => f.Random.Bytes(10));

        VariableFaker = new Faker<Variable>()
            .CustomInstantiator(f =>
                 new Variable()
                 {
                     Created = NextCreated(),
                     Id = NextId()
                 }
             )
            .RuleFor(v => v.VariableTypeId, f =>
                f.PickRandom(BionicConstants.Instance.Common.VAR.BASE_ACCELEROMETER_X,
                    BionicConstants.Instance.Common.VAR.BASE_ACCELEROMETER_Y, BionicConstants.Instance.Common.VAR.BASE_ACCELEROMETER_Z)
            )
            .RuleFor(v => v.NumValue, f => f.Random.Int(int.MinValue, int.MaxValue))
            .RuleFor(v => v.StringValue, (f, v) => v.NumValue.ToString());

        CustomerFaker = new Faker<Customer>()
            .CustomInstantiator(f =>
                new Customer()
                {
                    Created = NextCreated(),
                    Id = NextId()
                }
            )
            .RuleFor(p => p.Address, f => f.Address.StreetAddress())
            .RuleFor(p => p.City, f => f.Address.City())
            .RuleFor(p => p.Name, f => f.Company.CompanyName())
            .RuleFor(p => p.PostalCode, f => f.Address.ZipCode())
            .RuleFor(p => p.Region, f => f.Address.State());

        // All payload fields are fixed except the three DateTime values, which are taken from the
        // clock at generation time, 0, 1 and 2 minutes ahead of it.
        TestResultFaker = new Faker<TestResult>()
            .CustomInstantiator(f =>
                new TestResult()
                {
                    Created = NextCreated(),
                    Id = NextId(),
                    BaseFlags = 0,
                    DateTime0 = DateTime.UtcNow,
                    DateTime0Label = "dt0label",
                    DateTime1 = DateTime.UtcNow.AddMinutes(1),
                    DateTime1Label = "dt1label",
                    DateTime2 = DateTime.UtcNow.AddMinutes(2),
                    DateTime2Label = "dt2label",
                    Double0 = 0.1,
                    Double0Label = "dlabel0",
                    Double1 = 1.1,
                    Double1Label = "dlabel1",
                    Double2 = 2.2,
                    Double2Label = "dlabel2",
                    DutId = "dutid",
                    DutId0 = "dutid0",
                    DutId0Label = "dutid0label",
                    DutId1 = "dutid1",
                    DutId1Label = "dutid1label",
                    DutId2 = "dutid2",
                    DutId2Label = "dutid2label",
                    Long0 = 0,
                    Long1 = 1,
                    Long2 = 2,
                    String0 = "string0",
                    String1 = "string1",
                    String2 = "string2"
                }
            );

        // Random Created across the full DateTime range and a random lowercase Id of 2 to 20
        // letters. No counter is used, so these ids are not guaranteed unique.
        BaseModelFaker = new Faker<BaseModel>()
            .RuleFor(p => p.Created, faker => faker.Date.Between(DateTime.MinValue, DateTime.MaxValue))
            .RuleFor(p => p.Id, faker => faker.Random.String2(GetRandomNumber(), "abcdefghijklmnopqrstuvwxyz"));
    }

    /// <summary>
    /// With no customer, CustomerId becomes null and replaces the value set by the faker's
    /// instantiator.
    /// </summary>
    public Peripheral NextPeripheral(Customer customer = null)
    {
        var p = PeripheralFaker.Generate();
        p.CustomerId = customer?.Id;
        return p;
    }

    /// <summary>
    /// With counter 3 and captured ticks T, this returns "tst_3_T". The post-increment means the
    /// first id uses 0.
    /// </summary>
    public static string NextId()
    {
        lock (tickLock)
        {
            return "tst_" + uid++ + "_" + ticks;
        }
    }

    public static string NextPeripheralId()
    {
        lock (peripheralIdLock)
        {
            pid++;
            return pid.ToString();
        }
    }

    /// <summary>
    /// If ticks % 1000 is 42 and the counter is 7, this returns "1337427". The prefix is fixed per
    /// process, so the growing counter keeps results distinct.
    /// </summary>
    public static string NextDigitId()
    {
        lock (digitTickLock)
        {
            return $"1337{ticks % 1000}{did++}";
        }
    }

    /// <summary>
    /// Draws len random letters until the result is not in the prefixes list, then records it. The
    /// lock keeps check and add atomic across threads.
    /// </summary>
    public static string NextPrefix(int len = 5)
    {
        lock (prefixLock)
        {
            string prefix;
            do
            {
                prefix = prefixFaker.Lorem.Letter(len);
            } while (prefixes.Contains(prefix));

            prefixes.Add(prefix);
            return prefix;
        }
    }

    public Country NextCountry()
    {
        return CountryFaker.Generate();
    }

    /// <summary>
    /// Creates a new Faker on each call and returns a length from 2 to 20.
    /// </summary>
    private static int GetRandomNumber()
    {
        Faker faker = new Faker("en");
        return faker.Random.Int(2, 20);
    }

    public TranslationTerm NextTranslationTerm()
    {
        return TranslationTermFaker.Generate();
    }

    public Translation NextTranslation()
    {
        return TranslationFaker.Generate();
    }

    public Setting NextSetting()
    {
        return SettingFaker.Generate();
    }

    /// <summary>
    /// Serializes all callers process-wide. It polls the clock, sleeping 100 ms while less than 200
    /// ms have passed since the last value. Consecutive results are therefore at least 200 ms apart
    /// and strictly increasing, even across threads.
    /// </summary>
    public static DateTime NextCreated()
    {
        lock (atLock)
        {
            DateTime n;
            // Need distinct modify times for sync to work correctly
            while (((n = DateTime.UtcNow) - lastCreated_).TotalMilliseconds < 200)
            {
                Task.Delay(100).Wait();
            }

            lastCreated_ = n;
            return lastCreated_;
        }
    }

    public VariableType NextVariableType()
    {
        return VariableTypeFaker.Generate();
    }

    /// <summary>
    /// Also the overload chosen by a call with no arguments, because the string overload has no
    /// defaults.
    /// </summary>
    public Document NextDocument(User author = null, Client client = null, Peripheral peripheral = null)
    {
        return NextDocument(author?.Id, client?.Id, peripheral?.Id);
    }

    /// <summary>
    /// Overwrites all three link fields, so null arguments leave them null.
    /// </summary>
    public Document NextDocument(string authorId, string clientId, string peripheralId)
    {
        Document d = DocumentFaker.Generate();
        d.AuthorId = authorId;
        d.ClientId = clientId;
        d.PeripheralId = peripheralId;
        return d;
    }

    public TestResult NextTestResult()
    {
        return TestResultFaker.Generate();
    }

    /// <summary>
    /// VariableType, EventType and SyncPacket are handled here only. Next(Type) does not list them,
    /// so asking it for one of them throws.
    /// </summary>
    public T Next<T>()
    {
        if (typeof(T) == typeof(VariableType))
        {
            return (T)(object)NextVariableType();
        }
        else if (typeof(T) == typeof(EventType))
        {
            return (T)(object)NextEventType();
        }
        else if (typeof(T) == typeof(SyncPacket))
        {
            return (T)(object)NextSyncPacket();
        }
        else
        {
            return (T)Next(typeof(T));
        }
    }

    /// <summary>
    /// Types are matched exactly, so a subclass of a listed model falls through to the exception.
    /// Each branch calls the method overload that leaves all links null.
    /// </summary>
    public object Next(Type type)
    {
        if (type == typeof(Client))
        {
            return NextClient();
        }
        else if (type == typeof(Report))
        {
            return NextReport();
        }
        else if (type == typeof(Variable))
        {
            return NextVariable();
        }
        else if (type == typeof(Document))
        {
            return NextDocument();
        }
        else if (type == typeof(Peripheral))
        {
            return NextPeripheral();
        }
        else if (type == typeof(Event))
        {
            return NextEvent();
        }
        else if (type == typeof(User))
        {
            return NextUser();
        }
        else if (type == typeof(Customer))
        {
            return NextCustomer();
        }
        else if (type == typeof(Language))
        {
            return NextLanguage();
        }
        else if (type == typeof(Firmware))
        {
            return NextFirmware();
        }
        else if (type == typeof(TestResult))
        {
            return NextTestResult();
        }
        else if (type == typeof(Country))
        {
            return NextCountry();
        }
        else if (type == typeof(Translation))
        {
            return NextTranslation();
        }
        else if (type == typeof(TranslationTerm))
        {
            return NextTranslationTerm();
        }
        else if (type == typeof(Setting))
        {
            return NextSetting();
        }
        else throw new Exception("Bad type:" + type.FullName);
    }

    /// <summary>
    /// Builds count items one at a time through Next&lt;T&gt;. A count of zero or less returns an
    /// empty list, and an unsupported T throws on the first item.
    /// </summary>
    public List<T> NextBatch<T>(int count) where T : BaseModel
    {
        List<T> items = new List<T>();
        for (int i = 0; i < count; i++)
        {
            items.Add(Next<T>());
        }

        return items;
    }

    public Language NextLanguage()
    {
        return LanguageFaker.Generate();
    }

    /// <summary>
    /// Replaces the faker's random CustomerId with the customer's Id, or null when no customer is
    /// given.
    /// </summary>
    public User NextUser(Customer customer = null)
    {
        var u = UserFaker.Generate();
        u.CustomerId = customer?.Id;
        return u;
    }

    /// <summary>
    /// Every child points at one new peripheral, one new client and the fixed Admin test user. With
    /// the default count of 10 that is 52 NextCreated calls, so building a packet blocks for
    /// roughly ten seconds.
    /// </summary>
    public SyncPacket NextSyncPacket(int count = 10)
    {
        var packet = new SyncPacket();
        var p = NextPeripheral();
        var c = NextClient();
        var pid = p.Id;
        var uid = TestUsers["Admin"].Id;
        var cid = c.Id;
        packet.Peripherals.Add(p);
        packet.Clients.Add(c);
        // Each pass adds one variable, event, document, report and test result, so every list
        // except Peripherals and Clients ends up with count entries.
        for (int i = 0; i < count; i++)
        {
            packet.Variables.Add(NextVariable(cid, pid));
            packet.Events.Add(NextEvent(uid, cid, pid));
            packet.Documents.Add(NextDocument(uid, cid, pid));
            packet.Reports.Add(NextReport(cid, pid));
            packet.TestResults.Add(NextTestResult(cid, pid));
        }

        return packet;
    }

    public Client NextClient(User user = null)
    {
        return NextClient(user?.Id);
    }

    public Client NextClient(string userId)
    {
        Client c = ClientFaker.Generate();
        c.UserId = userId;
        return c;
    }

    /// <summary>
    /// Casting the nulls to string selects the string overload. An untyped null would match both
    /// the string and the Client overload and not compile.
    /// </summary>
    public Report NextReport()
    {
        return NextReport((string)null, (string)null);
    }

    public Report NextReport(Client client = null, Peripheral peripheral = null)
    {
        return NextReport(client?.Id, peripheral?.Id);
    }

    /// <summary>
    /// Generates first, then sets both links, so null arguments clear them.
    /// </summary>
    public Report NextReport(string clientId = null, string peripheralId = null)
    {
        var r = ReportFaker.Generate();
        r.ClientId = clientId;
        r.PeripheralId = peripheralId;
        return r;
    }

    public Event NextEvent()
    {
        return NextEvent((string)null, (string)null, (string)null);
    }

    public Event NextEvent(User user = null, Client client = null, Peripheral peripheral = null)
    {
        return NextEvent(user?.Id, client?.Id, peripheral?.Id);
    }

    /// <summary>
    /// The fixed Admin user Id is passed here by NextSyncPacket. Null arguments leave the
    /// corresponding links null.
    /// </summary>
    public Event NextEvent(string userId = null, string clientId = null, string peripheralId = null)
    {
        var @event = EventFaker.Generate();
        @event.ClientId = clientId;
        @event.PeripheralId = peripheralId;
        @event.UserId = userId;
        return @event;
    }

    public EventType NextEventType()
    {
        return EventTypeFaker.Generate();
    }

    /// <summary>
    /// Sets only AuthorId and ClientId from the arguments.
    /// </summary>
    public Firmware NextFirmware(User author = null, Client client = null, Peripheral peripheral = null)
    {
        var f = FirmwareFaker.Generate();
        f.AuthorId = author?.Id;
        f.ClientId = client?.Id;
        return f;
    }

    public Variable NextVariable()
    {
        return NextVariable((string)null, (string)null);
    }

    public Variable NextVariable(Client client = null, Peripheral peripheral = null)
    {
        return NextVariable(client?.Id, peripheral?.Id);
    }

    /// <summary>
    /// Generates first and then sets both links; NextSyncPacket passes the shared client and
    /// peripheral ids here.
    /// </summary>
    public Variable NextVariable(string clientId = null, string peripheralId = null)
    {
        var v = VariableFaker.Generate();
        v.ClientId = clientId;
        v.PeripheralId = peripheralId;
        return v;
    }

    /// <summary>
    /// The customer's CountryId comes only from the country argument and is null without one.
    /// </summary>
    public Customer NextCustomer(Country country = null)
    {
        var c = CustomerFaker.Generate();
        c.CountryId = country?.Id;
        return c;
    }

    /// <summary>
    /// Also the overload chosen by a call with no arguments, which leaves both links null.
    /// </summary>
    public TestResult NextTestResult(Client client = null, Peripheral peripheral = null)
    {
        return NextTestResult(client?.Id, peripheral?.Id);
    }

    /// <summary>
    /// Takes raw ids and, unlike the overload above, has no defaults; NextSyncPacket calls it with
    /// the shared client and peripheral ids.
    /// </summary>
    public TestResult NextTestResult(string clientId, string peripheralId)
    {
        TestResult r = TestResultFaker.Generate();
        r.ClientId = clientId;
        r.PeripheralId = peripheralId;
        return r;
    }
}
