// Stand-in for the PrivateWS SOAP server, which can't be had here. It answers SOAP 1.1 over
// HttpListener at /ContentWS/PrivateWS.asmx, dispatching on SOAPAction to one method per
// operation, and computes every answer from the request, from ContentWS.xml beside it and from
// earlier calls (users, sessions, votes and the usage log are kept in memory).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ContentCentralWS;

namespace ContentWS
{
    public class PrivateWSServer
    {
        private const string csNamespace = "http://www.3dcontentcentral.com/Content";
        private const string csSoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private class User
        {
            public string Password;
            public string Email;
            public bool Confirmed;
            public bool ContactBySupplier;
        }

        private readonly XElement moData;
        private readonly Dictionary<string, User> moUsers = new Dictionary<string, User>();
        private readonly Dictionary<string, string> moSessions = new Dictionary<string, string>();
        private readonly List<ICCSurveyCompany> moCompanies;

        /// <summary>
        /// The ccuser of every LogCCUsage call, in order.
        /// </summary>
        public readonly List<string> UsageLog = new List<string>();

        public PrivateWSServer()
        {
            moData = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ContentWS.xml"));
            moCompanies = moData.Elements("company").Select(c => new ICCSurveyCompany
            {
                Id = (int)c.Attribute("id"), Name = (string)c.Attribute("name"), Votes = (int)c.Attribute("votes")
            }).ToList();
        }

        public static void Main(string[] args)
        {
            HttpListener loListener = Listen(args[0], int.Parse(args[1]));
            Console.WriteLine("PrivateWS stand-in listening on " + loListener.Prefixes.First());
            new PrivateWSServer().Serve(loListener);
        }

        public static HttpListener Listen(string address, int port)
        {
            HttpListener loListener = new HttpListener();
            loListener.Prefixes.Add("http://" + address + ":" + port + "/ContentWS/PrivateWS.asmx/");
            loListener.Start();
            return loListener;
        }

        /// <summary>
        /// Answers one request at a time until the listener is stopped.
        /// </summary>
        public void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext loContext;
                try
                {
                    loContext = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                byte[] laBody = Encoding.UTF8.GetBytes(Answer(loContext.Request, loContext.Response).ToString(SaveOptions.DisableFormatting));
                loContext.Response.ContentType = "text/xml; charset=utf-8";
                loContext.Response.ContentLength64 = laBody.Length;
                loContext.Response.OutputStream.Write(laBody, 0, laBody.Length);
                loContext.Response.Close();
            }
        }

        private XElement Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            XNamespace loSoap = csSoapNamespace;
            XElement loBody;
            try
            {
                string lsAction = (request.Headers["SOAPAction"] ?? "").Trim('"');
                string lsOperation = lsAction.Substring(lsAction.LastIndexOf('/') + 1);
                MethodInfo loMethod = GetType().GetMethod(lsOperation, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(XElement) }, null);
                if (loMethod == null)
                {
                    throw new ArgumentException("Unknown SOAPAction '" + lsAction + "'.");
                }

                XElement loRequest = XDocument.Load(request.InputStream).Descendants(XName.Get(lsOperation, csNamespace)).First();
                XElement loSession = loRequest.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, "sessionid", StringComparison.OrdinalIgnoreCase));
                if (loSession != null && !moSessions.ContainsKey(loSession.Value))
                {
                    throw new ArgumentException("Unknown session id '" + loSession.Value + "'.");
                }

                object loResult;
                try
                {
                    loResult = loMethod.Invoke(this, new object[] { loRequest });
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }

                XElement loResponse = new XElement(XName.Get(lsOperation + "Response", csNamespace));
                // A null result is left out, as an XmlSerializer-based server leaves it out.
                if (loResult != null)
                {
                    loResponse.Add(Serialize(lsOperation + "Result", loMethod.ReturnType, loResult));
                }
                loBody = loResponse;
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                // Every failure, including an exception thrown inside an operation method, gets
                // faultcode soap:Client and its bare message as faultstring. An ASP.NET .asmx
                // service gives an exception thrown in a web method faultcode soap:Server instead.
                loBody = new XElement(loSoap + "Fault",
                    new XElement("faultcode", "soap:Client"),
                    new XElement("faultstring", e.Message),
                    new XElement("detail"));
            }

            return new XElement(loSoap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", csSoapNamespace),
                new XElement(loSoap + "Body", loBody));
        }

        private static XElement Serialize(string name, Type type, object value)
        {
            if (value is XElement)
            {
                return new XElement(XName.Get(name, csNamespace), value);
            }

            XmlSerializer loSerializer = new XmlSerializer(type, null, new[] { typeof(ISupplier) },
                new XmlRootAttribute(name) { Namespace = csNamespace }, csNamespace);
            XDocument loDocument = new XDocument();
            using (XmlWriter loWriter = loDocument.CreateWriter())
            {
                loSerializer.Serialize(loWriter, value);
            }
            return loDocument.Root;
        }

        private static string Arg(XElement request, string name)
        {
            return (string)request.Element(XName.Get(name, csNamespace));
        }

        private static int IntArg(XElement request, string name)
        {
            return XmlConvert.ToInt32(Arg(request, name));
        }

        private static bool BoolArg(XElement request, string name)
        {
            return XmlConvert.ToBoolean(Arg(request, name));
        }

        private static IEnumerable<string> ListArg(XElement request, string name)
        {
            XElement loList = request.Element(XName.Get(name, csNamespace));
            return loList == null ? Enumerable.Empty<string>() : loList.Elements().Select(e => e.Value);
        }

        private User FindUser(string name)
        {
            User loUser;
            if (name == null || !moUsers.TryGetValue(name, out loUser))
            {
                throw new ArgumentException("Unknown user '" + name + "'.");
            }
            return loUser;
        }

        #region Account operations

        private string UserRegister(XElement request)
        {
            string lsName = Arg(request, "username");
            if (string.IsNullOrEmpty(lsName))
            {
                return "A user name is required.";
            }
            if (moUsers.ContainsKey(lsName))
            {
                return "The user name '" + lsName + "' is taken.";
            }

            moUsers.Add(lsName, new User
            {
                Password = Arg(request, "password"),
                Email = Arg(request, "email"),
                ContactBySupplier = IntArg(request, "contactmeflag") != 0
            });
            return "";
        }

        private string Login(string name, string password)
        {
            User loUser;
            if (name == null || !moUsers.TryGetValue(name, out loUser) || loUser.Password != password)
            {
                throw new ArgumentException("Wrong user name or password.");
            }

            string lsSessionId = Guid.NewGuid().ToString("N");
            moSessions.Add(lsSessionId, name);
            return lsSessionId;
        }

        private string MasterLogin(XElement request)
        {
            return Login(Arg(request, "masteruser"), Arg(request, "password"));
        }

        private IUserLoginValues UserLogin(XElement request)
        {
            return new IUserLoginValues { SessionId = Login(Arg(request, "username"), Arg(request, "password")) };
        }

        private bool UserConfirmation(XElement request)
        {
            User loUser = FindUser(Arg(request, "username"));
            if (BoolArg(request, "set"))
            {
                loUser.Confirmed = BoolArg(request, "confirm");
            }
            return loUser.Confirmed;
        }

        private bool UserSetContactBySupplier(XElement request)
        {
            User loUser = FindUser(Arg(request, "username"));
            if (BoolArg(request, "set"))
            {
                loUser.ContactBySupplier = BoolArg(request, "value");
            }
            return loUser.ContactBySupplier;
        }

        private bool UserEmailChange(XElement request)
        {
            string lsOldEmail = Arg(request, "emailold");
            User loUser = moUsers.Values.FirstOrDefault(u => u.Email == lsOldEmail);
            if (loUser == null)
            {
                return false;
            }
            loUser.Email = Arg(request, "emailnew");
            return true;
        }

        private bool UserSendPasswdReminder(XElement request)
        {
            return moUsers.ContainsKey(Arg(request, "username") ?? "");
        }

        private bool LogCCUsage(XElement request)
        {
            string lsUser = Arg(request, "ccuser");
            UsageLog.Add(lsUser);
            Console.WriteLine("usage logged for " + lsUser);
            return true;
        }

        #endregion

        #region Catalog operations

        private ILiveCatalog[] GetLiveCatalog(XElement request)
        {
            return moData.Elements("catalog").Select(c => new ILiveCatalog
            {
                CatalogId = (int)c.Attribute("id"), Name = (string)c.Attribute("name")
            }).ToArray();
        }

        private IEnumerable<XElement> Categories(int catalogId)
        {
            return moData.Elements("catalog").Where(c => (int)c.Attribute("id") == catalogId).Elements("category");
        }

        private ISupplierCategoryList[] GetSupplierCategories(XElement request)
        {
            return Categories(IntArg(request, "catalogId")).Select(c => new ISupplierCategoryList
            {
                CategoryId = (int)c.Attribute("id"), Name = (string)c.Attribute("name")
            }).ToArray();
        }

        private ISupplierCategory GetSupplierCategory(XElement request)
        {
            int liCatalogId = IntArg(request, "catalogId");
            int liCategoryId = IntArg(request, "categoryId");
            return Categories(liCatalogId).Where(c => (int)c.Attribute("id") == liCategoryId).Select(c => new ISupplierCategory
            {
                CategoryId = (int)c.Attribute("id"), CatalogId = liCatalogId, Name = (string)c.Attribute("name")
            }).FirstOrDefault();
        }

        private ISupplierDisSettings GetSupplierDisplaySettings(XElement request)
        {
            string lsEndUser = Arg(request, "enduser");
            return moData.Elements("settings").Where(s => (string)s.Attribute("enduser") == lsEndUser).Select(s => new ISupplierDisSettings
            {
                EndUser = lsEndUser, Name = (string)s.Attribute("name")
            }).FirstOrDefault();
        }

        private XElement GetKeywords(XElement request)
        {
            return new XElement("Keywords", moData.Elements("keyword").Select(k =>
                new XElement("Keyword", new XAttribute("id", (int)k.Attribute("id")), (string)k.Attribute("name"))));
        }

        private ISupplierCategoryList[] GetSuppliersByKeyword(XElement request)
        {
            string lsKeywordId = Arg(request, "keywordId");
            return moData.Elements("supplier").Where(s => ((string)s.Attribute("keywords")).Split(' ').Contains(lsKeywordId)).Select(s => new ISupplier
            {
                CategoryId = (int)s.Attribute("id"), Name = (string)s.Attribute("name")
            }).ToArray();
        }

        #endregion

        #region Model operations

        /// <summary>
        /// The models, newest first.
        /// </summary>
        private IEnumerable<ISearchItem> Models()
        {
            return moData.Elements("model").Select(m => new ISearchItem
            {
                ModelId = (int)m.Attribute("id"), Name = (string)m.Attribute("name"),
                CatalogId = (int)m.Attribute("catalog"), Added = (DateTime)m.Attribute("added")
            }).OrderByDescending(m => m.Added);
        }

        private ISearchItem[] GetRecentModels(XElement request)
        {
            return Models().Take(IntArg(request, "numberofmodels")).ToArray();
        }

        /// <summary>
        /// XmlSerializer writes a System.TimeSpan as an empty element, which is what the client
        /// sends: an empty span is read as zero, as an XmlSerializer-based server reads it.
        /// </summary>
        private ISearchItem[] GetRecentModelsByTimeSpan(XElement request)
        {
            string lsSpan = Arg(request, "spanToCheck");
            DateTime ldSince = DateTime.UtcNow - (string.IsNullOrEmpty(lsSpan) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(lsSpan));
            return Models().Where(m => m.Added >= ldSince).ToArray();
        }

        /// <summary>
        /// Models whose name holds the term, ignoring case. A filter catalog id other than 0 keeps
        /// only that catalog's models, or leaves them out when excludeFlag is set. totallimit caps
        /// the matches, and pagenumber counts pages of pagesize from 1.
        /// </summary>
        private ISearchResults SearchAcrossCatalogs(XElement request)
        {
            string lsTerm = Arg(request, "searchterm") ?? "";
            int liFilter = IntArg(request, "filtercatalogid");
            bool lbExclude = BoolArg(request, "excludeFlag");
            List<ISearchItem> loFound = Models().Where(m => m.Name.IndexOf(lsTerm, StringComparison.OrdinalIgnoreCase) >= 0 &&
                (liFilter == 0 || (m.CatalogId == liFilter) != lbExclude)).Take(IntArg(request, "totallimit")).ToList();

            int liPageSize = IntArg(request, "pagesize");
            return new ISearchResults
            {
                TotalCount = loFound.Count,
                Items = loFound.Skip((IntArg(request, "pagenumber") - 1) * liPageSize).Take(liPageSize).ToArray()
            };
        }

        #endregion

        #region Survey operations

        private void SetCCSurveyVotes(XElement request)
        {
            foreach (string lsId in ListArg(request, "companyIds"))
            {
                ICCSurveyCompany loCompany = moCompanies.FirstOrDefault(c => c.Id == XmlConvert.ToInt32(lsId));
                if (loCompany == null)
                {
                    throw new ArgumentException("Unknown company id " + lsId + ".");
                }
                loCompany.Votes++;
            }

            foreach (string lsName in ListArg(request, "otherNames"))
            {
                ICCSurveyCompany loCompany = moCompanies.FirstOrDefault(c => string.Equals(c.Name, lsName, StringComparison.OrdinalIgnoreCase));
                if (loCompany == null)
                {
                    loCompany = new ICCSurveyCompany { Id = moCompanies.Max(c => c.Id) + 1, Name = lsName };
                    moCompanies.Add(loCompany);
                }
                loCompany.Votes++;
            }
        }

        /// <summary>
        /// By name, or by votes, most first.
        /// </summary>
        private ICCSurveyCompany[] GetCCSurveyCompanies(XElement request)
        {
            if (Arg(request, "sortOrder") == CCSurveyCompanySortOrder.Votes.ToString())
            {
                return moCompanies.OrderByDescending(c => c.Votes).ThenBy(c => c.Name).ToArray();
            }
            return moCompanies.OrderBy(c => c.Name).ToArray();
        }

        #endregion
    }
}
