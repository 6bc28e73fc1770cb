/*
 * Generates random test data for the domain models with the Bogus library. A lazily created
 * singleton builds one Faker<T> per model in its private constructor. Each faker's instantiator
 * stamps the object through NextCreated and, for most types, NextId; both serialize callers on
 * their own static locks. The Next* methods generate an object, then copy the Id of any supplied
 * related object into its foreign-key property. Next<T> and NextBatch<T> dispatch to those methods
 * without related objects.
 */
using Bogus;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using System.Text;
using Dalreren.Sysanex.Common.Utils;
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Utils;

public sealed class BionicBogus
{
  public static Faker Faker { get; } = new Faker("en");

  #region bogus data sequences
  /// <summary>
  /// Ids join a per-process counter to the tick count captured when the type initialized, giving
  /// "0_&lt;ticks&gt;", "1_&lt;ticks&gt;" and so on; the counter separates ids within a run and the
  /// tick part separates runs.
  /// </summary>
  public static string NextId() { lock (tickLock) { return (uid++ + "_" + ticks); } }

  public static string NextPrefix(int len = 5)
  {
    lock (prefixLock)
    {
      string r;
      // Redraws len random letters until the result is not yet in prefixes, so each returned
      // prefix differs from every earlier one in this process; the list only grows.
      do { r = Faker.Lorem.Letter(len); } while (prefixes.Contains(r));
      prefixes.Add(r);
      return r;
    }
  }
  public static DateTime NextCreated()
  {
    lock (atLock)
    {
      DateTime at;
      // Re-reads the clock after each 100 ms sleep until 200 ms have passed since the last stamp.
      // Example: last stamp at T, a call at T+50 ms sleeps to about T+150 ms, sleeps again and
      // returns about T+250 ms. The sleep happens inside atLock, so concurrent callers queue and
      // each returned value is at least 200 ms after the previous one.
      do { at = DateTime.UtcNow; if ((at - lastCreated_).TotalMilliseconds < 200) { Task.Delay(100).Wait(); } } while ((at - lastCreated_).TotalMilliseconds < 200);
      lastCreated_ = at;
      return at;
    }
  }
  #endregion
  #region singleton

  private static BionicBogus? instance = null;
  private static readonly object padlock = new object();

  public static BionicBogus Instance
  {
    get
    {
      // Double-checked locking: the outer test skips the lock once the instance exists, and the
      // inner test stops two threads that both saw null from each building one.
      if (instance == null)
      {
        lock (padlock)
        {
          if (instance == null)
          {
            instance = new BionicBogus();
          }
        }
      }
      return instance;
    }
  }

  #endregion
  #region constructor
  private BionicBogus()
  {
    // Every Generate call runs the instantiator, so it consumes one NextId and waits on
    // NextCreated; Content is the ASCII bytes of random lorem text wrapped in minimal HTML.
    DocumentFaker = new Faker<Document>().CustomInstantiator(f => new Document { Created = NextCreated(), Id = NextId(), MimeType = "text/html" })
                                         .RuleFor(p => p.Name, f => f.Lorem.Word() + ".html")
                                         .RuleFor(p => p.Content, f => Encoding.ASCII.GetBytes("<html><body>" + f.Lorem.Text() + "</body></html>"))
                                         ;
    UserFaker = new Faker<User>().CustomInstantiator(f => new User { Created = NextCreated() })
                                 .RuleFor(u => u.Id, (f, u) => f.Internet.Email(u.First, u.Last));
    // Rules run in declaration order, so the Name rule reads the Type already picked, giving "My
    // iPad" or "My iPhone".
    ClientFaker = new Faker<Client>().CustomInstantiator(f => new Client { Created = NextCreated(), Id = NextId() })
                                     .RuleFor(c => c.Type, f => f.PickRandom("iPad", "iPhone"))
                                     .RuleFor(c => c.Name, (f, c) => "My " + c.Type);

    EventFaker = new Faker<Event>().CustomInstantiator(f => new Event { Created = NextCreated(), Id = NextId() })
                                   .RuleFor(c => c.ErrCode, f => ((f.Random.UInt(0, UInt32.MaxValue) % 1024).ToString()))
                                   .RuleFor(c => c.EventTypeId, f => (int)f.PickRandom<ClientEventType>())
                                   .RuleFor(c => c.What, f => f.Hacker.Phrase());

    // VariableTypeId is one of the three base accelerometer axis constants, and StringValue is
    // derived from the NumValue rule before it, so NumValue 42 gives "42".
    VariableFaker = new Faker<Variable>().CustomInstantiator(f => new Variable { Created = NextCreated(), Id = NextId() })
                                         .RuleFor(v => v.VariableTypeId, f => f.PickRandom(BionicConstants.Instance.Common.VAR.BASE_ACCELEROMETER_X,
                                                                                           BionicConstants.Instance.Common.VAR.BASE_ACCELEROMETER_Y,
                                                                                           BionicConstants.Instance.Common.VAR.BASE_ACCELEROMETER_Z))
                                         .RuleFor(v => v.NumValue, f => f.Random.Int())
                                         .RuleFor(v => v.StringValue, (f, v) => v.NumValue.ToString());

    CustomerFaker = new Faker<Customer>().CustomInstantiator(f => new Customer { Created = NextCreated(), Id = NextId() })
                                         .RuleFor(v => v.Address, f => f.Address.StreetAddress(false))
                                         .RuleFor(v => v.City, f => f.Address.City())
                                         .RuleFor(v => v.Name, f => f.Company.CompanyName())
                                         .RuleFor(v => v.PostalCode, f => f.Address.ZipCode(null))
                                         .RuleFor(v => v.Region, f => f.Address.State())
                                         ;

    // Fixed identity fields; only Created varies, and taking it from NextCreated also advances the
    // shared timestamp.
    AdminUser = new User
    {
      Created = NextCreated(),
      CountryId = "IS",
      CustomerId = "271828",
      First = "Admin",
      Last = "User",
      Id = "admin",
    };



  }

  #endregion
  #region instantiators

  private static readonly object tickLock = new object();
  private static readonly long ticks = DateTime.UtcNow.Ticks;
  private static long uid = 0;


  private static readonly object prefixLock = new object();
  private static readonly List<string> prefixes = new List<string>();

  private static readonly object atLock = new object();
  /// <summary>
  /// Starts at type initialization, so even the first NextCreated call may wait.
  /// </summary>
  private static DateTime lastCreated_ = DateTime.UtcNow;
  public readonly User AdminUser;
  public readonly Faker<Document> DocumentFaker;
  public readonly Faker<User> UserFaker;
  public readonly Faker<Client> ClientFaker;
  public readonly Faker<Event> EventFaker;
  public readonly Faker<Variable> VariableFaker;
  public readonly Faker<Customer> CustomerFaker;         

  #endregion
  #region instantiators

  public Peripheral NextPeripheral(Customer? customer = null)
  {
    // Random.Number(3) returns 0 to 3 inclusive, so 0 and 1 each pick one six-digit range while 2
    // and 3 both fall to the last branch, which splits evenly between two more ranges.
    var type = Faker.Random.Number(3);
    string serialNumber;
    if (type == 0)
    {
      serialNumber = $"{Faker.Random.Number(520000, 539999)}";
    }
    else if (type == 1)
    {
      serialNumber = $"{Faker.Random.Number(340000, 379999)}";
    }
    else
    {
      serialNumber = Faker.Random.Bool() ? $"{Faker.Random.Number(390000, 399999)}" : $"{Faker.Random.Number(203000, 209999)}";
    }
    return new Peripheral(serialNumber) { CustomerId = customer?.Id, Created = BionicBogus.NextCreated() };
  }

  public Document NextDocument(User? author = null, Client? client = null, Peripheral? peripheral = null)
  {
    var doc = DocumentFaker.Generate();
    doc.AuthorId = author?.Id;
    doc.ClientId = client?.Id;
    doc.PeripheralId = peripheral?.Id;
    return doc;
  }

  /// <summary>
  /// Maps T to the matching Next* method called without arguments, so every link stays null; the
  /// cast through object is needed because a concrete type cannot convert to T directly. Any other
  /// BaseModel subclass throws.
  /// </summary>
  public T Next<T>() where T : BaseModel
  {
    if (typeof(T) == typeof(Client))
    {
      return (T)(object)NextClient();
    }
    else if (typeof(T) == typeof(Variable))
    {
      return (T)(object)NextVariable();
    }
    else if (typeof(T) == typeof(Document))
    {
      return (T)(object)NextDocument();
    }
    else if (typeof(T) == typeof(Peripheral))
    {
      return (T)(object)NextPeripheral();
    }
    else if (typeof(T) == typeof(Event))
    {
      return (T)(object)NextEvent();
    }
    else if (typeof(T) == typeof(User))
    {
      return (T)(object)NextUser();
    }
    else if (typeof(T) == typeof(Customer))
    {
      return (T)(object)NextCustomer();
    }
    throw new ArgumentOutOfRangeException("Bad T");

  }

  /// <summary>
  /// A count of zero or less gives an empty list; each item waits on NextCreated, so ten items take
  /// at least about two seconds.
  /// </summary>
  public List<T> NextBatch<T>(int count) where T : BaseModel
  {
    var r = new List<T>();
    for (var i = 0; i < count; i++) r.Add(Next<T>());
    return r;
  }
  public User NextUser(Customer? customer = null)
  {
    var user = UserFaker.Generate();
    user.CustomerId = customer?.Id;
    return user;
  }

  public Client NextClient(User? user = null)
  {
    var client = ClientFaker.Generate();
    client.UserId = user?.Id;
    return client;

  }

  public Event NextEvent(User? user = null, Client? client = null, Peripheral? peripheral = null)
  {
    var evt = EventFaker.Generate();
    evt.ClientId = client?.Id;
    evt.PeripheralId = peripheral?.Id;
    evt.UserId = user?.Id;
    return evt;
  }

  public Variable NextVariable(Client? client = null, Peripheral? peripheral = null)
  {
    var var = VariableFaker.Generate();
    var.ClientId = client?.Id;
    var.PeripheralId = peripheral?.Id;
    return var;
  }

  public Customer NextCustomer(Country? country = null)
  {
    var cus = CustomerFaker.Generate();
    cus.CountryId = country?.Id;
    return cus;
  }
  #endregion

}
