/*
 * Reads an ODX XML file into an object model and answers diagnostic queries over it. ODXFile.open
 * loads the XML, checks the root and hands it to read, which walks DIAG-LAYER-CONTAINER,
 * VEHICLE-INFO-SPEC and FLASH and builds objects through named, which registers every element
 * carrying an ID in mIds. An ID-REF is never looked up while reading: resolve queues a closure in
 * mFixups, and read runs all of them after the whole tree is built, so a reference may point
 * forward in the file. Only then does read derive each service's SID, subfunction and identifier,
 * apply protocol comparams and give base variants their parent protocols. The resulting
 * OdxDocument answers queries over variants, services and DTCs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Diagnose.ODX.Session;

namespace bravelia.Diagnose.ODX
{
    /// <summary>
    /// The ODX element of a document (ODX 2.x): one of DIAG-LAYER-CONTAINER, VEHICLE-INFO-SPEC or
    /// FLASH, and the queries the diagnostics run on it.
    /// </summary>
    public sealed class OdxDocument
    {
        /// <summary>
        /// Taken from the root's MODEL-VERSION attribute; each of the three parts below stays null
        /// when its element is absent.
        /// </summary>
        public string MODEL_VERSION;
        public DiagLayerContainer DIAG_LAYER_CONTAINER;
        public VehicleInfoSpec VEHICLE_INFO_SPEC;
        public Flash FLASH;

        /// <summary>
        /// The protocol for physical requests: the first protocol of the first variant that has
        /// one, with that variant's comparams, else the first protocol; an empty one without any.
        /// </summary>
        public Protocol PhysicalProtocol
        {
            // Variants come from getVariants(true), so base variants are tried before ECU
            // variants.
            get
            {
                foreach (var variant in getVariants(true))
                {
                    var protocols = variant.getSupportedProtocols();
                    if (protocols.Length > 0)
                        return protocols[0];
                }
                // Both a missing container and an empty PROTOCOLS list end in a new Protocol, so
                // callers never get null.
                return DIAG_LAYER_CONTAINER?.PROTOCOLS.FirstOrDefault() ?? new Protocol();
            }
        }

        /// <summary>
        /// The ECU variants, and with withBase the base variants before them.
        /// </summary>
        public EcuVariant[] getVariants(bool withBase)
        {
            // An empty array rather than null, so every query can iterate without a check.
            if (DIAG_LAYER_CONTAINER == null)
                return new EcuVariant[0];
            var result = new List<EcuVariant>();
            // Base variants are placed first, so first-match queries such as getService prefer
            // them.
            if (withBase)
                result.AddRange(DIAG_LAYER_CONTAINER.BASE_VARIANTS);
            result.AddRange(DIAG_LAYER_CONTAINER.ECU_VARIANTS);
            return result.ToArray();
        }

        /// <summary>
        /// The layers a query looks at: the variant named, or all variants for null.
        /// </summary>
        private IEnumerable<EcuVariant> getLayers(string variant)
        {
            var variants = getVariants(true);
            // The name match is exact and case-sensitive; several variants sharing a name are all
            // kept, and an unknown name gives no layers.
            return variant == null ? variants : variants.Where(v => v.SHORT_NAME == variant);
        }

        /// <summary>
        /// The services with the SID, of the variant (null: of all variants), with inherited also
        /// those from its parents. Each service is listed once.
        /// </summary>
        public List<DiagService> getServices(byte sid, string variant, bool inherited)
        {
            var result = new List<DiagService>();
            // A service reached through several layers, for example shared by DIAG-COMM-REF or
            // inherited, is kept only at its first occurrence, so the order follows the layer
            // order.
            foreach (var layer in getLayers(variant))
                foreach (var service in layer.getAllServices(inherited))
                    if (service.SID == sid && !result.Contains(service))
                        result.Add(service);
            return result;
        }

        /// <summary>
        /// The first service with the SID and, if it has one, the subfunction; with identifier
        /// other than 0xFFFF it must read or write that identifier. Null if none.
        /// </summary>
        public DiagService getService(byte sid, string variant, byte subfunction, ushort identifier, bool inherited)
        {
            // Services without a subfunction match any subfunction, and 0xFFFF acts as a wildcard
            // for the identifier. Example: sid 0x22 with identifier 0xF190 picks the first service
            // whose Identifiers hold 0xF190; a service with null Identifiers never matches unless
            // the identifier is 0xFFFF.
            return getServices(sid, variant, inherited).FirstOrDefault(s =>
                (!s.HasSubfunction || s.Subfunction == subfunction) &&
                (identifier == 0xFFFF || s.Identifiers != null && s.Identifiers.Any(i => i.Identifier == identifier)));
        }

        /// <summary>
        /// The SecurityAccess (0x27) services of the variant: odd subfunctions request a seed,
        /// even ones send the key.
        /// </summary>
        public List<DiagService> getSecurityAccessRequests(string variant)
        {
            // Inherited services are included, so keys defined in a parent layer are found too.
            return getServices((byte)SID.SecurityAccess, variant, true);
        }

        /// <summary>
        /// The DTCs of the variant and its parents (null: of all variants), by trouble code.
        /// </summary>
        public IDictionary<int, Dtc> getDTCs(string variant)
        {
            // Every layer adds into the same dictionary, so each trouble code appears at most once
            // in the result.
            var dtcs = new Dictionary<int, Dtc>();
            foreach (var layer in getLayers(variant))
                layer.collectDTCs(dtcs);
            return dtcs;
        }

        /// <summary>
        /// Builds the whole dictionary on each call; null when the code is not there.
        /// </summary>
        public Dtc getDTC(int troubleCode, string variant)
        {
            Dtc dtc;
            return getDTCs(variant).TryGetValue(troubleCode, out dtc) ? dtc : null;
        }
    }

    /// <summary>
    /// An ODX file (.odx, ODX 2.x XML) read into its model; references (ID-REF) are resolved
    /// within the file.
    /// </summary>
    public sealed class ODXFile
    {
        public readonly string SourceFile;
        public readonly OdxDocument ODX;

        /// <summary>
        /// Every element with an ID attribute, by ID, as object because the types differ; a later
        /// element with the same ID replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, object> mIds = new Dictionary<string, object>();
        /// <summary>
        /// Closures queued by resolve; read runs them once, in queuing order, after all parts are
        /// read.
        /// </summary>
        private readonly List<Action> mFixups = new List<Action>();

        /// <summary>
        /// Private, so open is the only way to get an instance and read always runs.
        /// </summary>
        private ODXFile(string path)
        {
            SourceFile = path;
            ODX = new OdxDocument();
        }

        /// <summary>
        /// Reads an ODX file; throws on a file that is no XML or has no ODX root.
        /// </summary>
        public static ODXFile open(string path)
        {
            var file = new ODXFile(path);
            // XDocument.Load throws on a missing file or text that is not XML.
            var root = XDocument.Load(path).Root;
            // LocalName ignores any namespace, so a namespaced ODX root is accepted.
            if (root == null || root.Name.LocalName != "ODX")
                throw new FormatException(path);
            file.read(root);
            return file;
        }

        #region XML helpers
        private static IEnumerable<XElement> children(XElement e, string name)
        {
            // A null parent gives an empty sequence, so chains of optional elements need no null
            // checks.
            return e == null ? Enumerable.Empty<XElement>() : e.Elements(name);
        }

        /// <summary>
        /// The elements name inside the list element listName.
        /// </summary>
        private static IEnumerable<XElement> list(XElement e, string listName, string name)
        {
            // A missing list element yields nothing rather than throwing.
            return children(e?.Element(listName), name);
        }

        private static string text(XElement e, string name)
        {
            // Null when the element or its parent is missing, which lets callers supply fallbacks
            // with ??.
            return e?.Element(name)?.Value.Trim();
        }

        private static string refId(XElement e)
        {
            // The string cast turns a missing element or attribute into null, which resolve then
            // ignores.
            return (string)e?.Attribute("ID-REF");
        }

        private static string xsiType(XElement e)
        {
            // Matches any attribute whose local name is type, whatever its namespace, so xsi:type
            // is found without declaring the XSI namespace; the first such attribute wins.
            return (string)e?.Attributes().FirstOrDefault(a => a.Name.LocalName == "type");
        }

        private static int toInt(string s, int fallback)
        {
            int value;
            // Only decimal text in the invariant culture parses; text such as 0x1F or an empty
            // value yields the fallback.
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private static double toDouble(string s)
        {
            double value;
            // Unparseable or missing text yields 0, so callers that need another default test for
            // the element first.
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static BaseDataType toDataType(string s, BaseDataType fallback)
        {
            BaseDataType type;
            // Case-sensitive; a null or unknown name gives the fallback, while a numeric string
            // parses even when no member has that value.
            return Enum.TryParse(s, out type) ? type : fallback;
        }

        private T named<T>(XElement e, T item) where T : NamedId
        {
            // Registers the item whenever it has an ID, so every object built here can be the
            // target of an ID-REF.
            item.ID = (string)e.Attribute("ID");
            item.SHORT_NAME = text(e, "SHORT-NAME");
            item.LONG_NAME = text(e, "LONG-NAME");
            if (item.ID != null)
                mIds[item.ID] = item;
            return item;
        }

        /// <summary>
        /// Calls set with the element an ID-REF names once the whole file is read (nothing for
        /// an unknown ID).
        /// </summary>
        private void resolve<T>(string id, Action<T> set) where T : class
        {
            // A null ID queues nothing, so optional references need no check at the call site.
            if (id != null)
                mFixups.Add(() =>
                {
                    object item;
                    // An unknown ID or a target of the wrong type is skipped silently and the
                    // field keeps its default.
                    if (mIds.TryGetValue(id, out item) && item is T typed)
                        set(typed);
                });
        }
        #endregion

        private void read(XElement root)
        {
            ODX.MODEL_VERSION = (string)root.Attribute("MODEL-VERSION");
            var dlc = root.Element("DIAG-LAYER-CONTAINER");
            if (dlc != null)
                ODX.DIAG_LAYER_CONTAINER = readContainer(dlc);
            var vis = root.Element("VEHICLE-INFO-SPEC");
            if (vis != null)
                ODX.VEHICLE_INFO_SPEC = readVehicleInfoSpec(vis);
            var flash = root.Element("FLASH");
            if (flash != null)
                ODX.FLASH = readFlash(flash);
            // Must run before the steps below: they read RequestRef, PosResponseRefs, parameter
            // DOPs and ParentRefs, which are only filled by these fixups.
            foreach (var fixup in mFixups)
                fixup();
            // Only services registered in mIds, that is with an ID attribute, get their SID and
            // identifier keys; a service read without an ID keeps the defaults.
            foreach (var service in mIds.Values.OfType<DiagService>())
                readServiceKeys(service);
            if (ODX.DIAG_LAYER_CONTAINER != null)
            {
                foreach (var protocol in ODX.DIAG_LAYER_CONTAINER.PROTOCOLS)
                    protocol.apply(protocol.ComparamRefs);
                // Parents that are protocols become the base variant's protocols; other parent
                // layers are left out.
                foreach (var baseVariant in ODX.DIAG_LAYER_CONTAINER.BASE_VARIANTS)
                    baseVariant.Protocols.AddRange(baseVariant.ParentRefs.Select(p => p.Key).OfType<Protocol>());
            }
        }

        private DiagLayerContainer readContainer(XElement e)
        {
            // Protocols, functional groups, shared data and both kinds of variants all go through
            // readLayer, so each layer kind gets the same services, responses and parent
            // references.
            var dlc = named(e, new DiagLayerContainer());
            var admin = e.Element("ADMIN-DATA");
            if (admin != null)
                dlc.ADMIN_DATA = readAdminData(admin);
            foreach (var c in list(e, "COMPANY-DATAS", "COMPANY-DATA"))
            {
                var company = named(c, new CompanyData());
                // Team members are registered through named so DOC-REVISION references can reach
                // them.
                foreach (var t in list(c, "TEAM-MEMBERS", "TEAM-MEMBER"))
                    company.TEAM_MEMBERS.Add(named(t, new TeamMember()));
                dlc.COMPANY_DATAS.Add(company);
            }
            foreach (var p in list(e, "PROTOCOLS", "PROTOCOL"))
                dlc.PROTOCOLS.Add(readLayer(p, new Protocol()));
            foreach (var f in list(e, "FUNCTIONAL-GROUPS", "FUNCTIONAL-GROUP"))
                dlc.FUNCTIONAL_GROUPS.Add(readLayer(f, new DiagLayer()));
            foreach (var s in list(e, "ECU-SHARED-DATAS", "ECU-SHARED-DATA"))
                dlc.ECU_SHARED_DATAS.Add(readLayer(s, new DiagLayer()));
            foreach (var b in list(e, "BASE-VARIANTS", "BASE-VARIANT"))
                dlc.BASE_VARIANTS.Add(readLayer(b, new BaseVariant()));
            foreach (var v in list(e, "ECU-VARIANTS", "ECU-VARIANT"))
                dlc.ECU_VARIANTS.Add(readLayer(v, new EcuVariant()));
            return dlc;
        }

        private AdminData readAdminData(XElement e)
        {
            var admin = new AdminData { LANGUAGE = text(e, "LANGUAGE") };
            foreach (var r in list(e, "DOC-REVISIONS", "DOC-REVISION"))
            {
                var revision = new DocRevision
                {
                    REVISION_LABEL = text(r, "REVISION-LABEL"),
                    STATE = text(r, "STATE"),
                    DATE = text(r, "DATE"),
                    TOOL = text(r, "TOOL"),
                };
                // An absent TEAM-MEMBER-REF gives a null ID, and resolve then queues nothing.
                resolve<TeamMember>(refId(r.Element("TEAM-MEMBER-REF")), t => revision.TEAM_MEMBER = t);
                admin.DOC_REVISIONS.Add(revision);
            }
            return admin;
        }

        private T readLayer<T>(XElement e, T layer) where T : DiagLayer
        {
            named(e, layer);
            foreach (var c in list(e, "COMPARAM-REFS", "COMPARAM-REF"))
                layer.ComparamRefs.Add(readComparamRef(c));
            foreach (var f in list(e, "FUNCT-CLASSS", "FUNCT-CLASS"))
                layer.FunctClasses.Add(named(f, new FunctClass()));
            var ddds = e.Element("DIAG-DATA-DICTIONARY-SPEC");
            if (ddds != null)
                layer.DiagDataDictionarySpec = readDictionary(ddds);
            foreach (var r in list(e, "REQUESTS", "REQUEST"))
                layer.Requests.Add(readParams(r, new ParamContainer()));
            foreach (var r in list(e, "POS-RESPONSES", "POS-RESPONSE"))
                layer.PosResponses.Add(readParams(r, new ParamContainer()));
            foreach (var r in list(e, "NEG-RESPONSES", "NEG-RESPONSE"))
                layer.NegResponses.Add(readParams(r, new ParamContainer()));
            foreach (var r in list(e, "GLOBAL-NEG-RESPONSES", "GLOBAL-NEG-RESPONSE"))
                layer.GLOBAL_NEG_RESPONSES.Add(readParams(r, new ParamContainer()));
            // Services are accepted both inside DIAG-COMMS and as direct children of the layer.
            foreach (var d in children(e.Element("DIAG-COMMS"), "DIAG-SERVICE").Concat(children(e, "DIAG-SERVICE")))
                layer.DiagServices.Add(readService(d));
            // A DIAG-COMM-REF adds the very service object already read in another layer, so
            // layers share it and getServices must remove duplicates.
            foreach (var d in children(e.Element("DIAG-COMMS"), "DIAG-COMM-REF"))
                resolve<DiagService>(refId(d), s => layer.DiagServices.Add(s));
            foreach (var p in list(e, "PARENT-REFS", "PARENT-REF"))
            {
                // Short names of the parent's DIAG-COMMs this layer does not inherit, searched
                // anywhere below PARENT-REF; entries without a DIAG-COMM-SNREF are dropped.
                var excluded = new HashSet<string>(p.Descendants("NOT-INHERITED-DIAG-COMM").Select(n => (string)n.Element("DIAG-COMM-SNREF")?.Attribute("SHORT-NAME")).Where(n => n != null));
                // The parent may be any layer kind, including a protocol, which read later picks
                // up for base variants.
                resolve<DiagLayer>(refId(p), parent => layer.ParentRefs.Add(new KeyValuePair<DiagLayer, HashSet<string>>(parent, excluded)));
            }
            return layer;
        }

        private static ComparamRef readComparamRef(XElement e)
        {
            // A missing ID-REF becomes an empty string so the name step below cannot throw; an ID
            // without a dot has LastIndexOf -1 and is kept whole.
            string id = refId(e) ?? string.Empty;
            var cp = new ComparamRef
            {
                // The comparam's short name is the last part of its ID, e.g.
                // ISO_15765_2.CP_CanPhysReqId.
                Name = id.Substring(id.LastIndexOf('.') + 1),
                Value = text(e, "SIMPLE-VALUE") ?? text(e, "VALUE"),
                Protocol = (string)e.Element("PROTOCOL-SNREF")?.Attribute("SHORT-NAME"),
            };
            var complex = e.Element("COMPLEX-VALUE");
            // Each child value is trimmed and kept in document order.
            if (complex != null)
                cp.ComplexValue = complex.Elements().Select(v => v.Value.Trim()).ToList();
            return cp;
        }

        private DiagDataDictionarySpec readDictionary(XElement e)
        {
            var dict = new DiagDataDictionarySpec();
            foreach (var d in list(e, "DATA-OBJECT-PROPS", "DATA-OBJECT-PROP"))
                dict.DataObjectProps.Add(readDop(d, new DataObjectProp()));
            foreach (var d in list(e, "DTC-DOPS", "DTC-DOP"))
            {
                var dop = readDop(d, new DtcDop());
                foreach (var t in list(d, "DTCS", "DTC"))
                {
                    // A trouble code that is not plain decimal parses as 0, so such DTCs all share
                    // the key 0.
                    var dtc = named(t, new Dtc
                    {
                        TROUBLE_CODE = toInt(text(t, "TROUBLE-CODE"), 0),
                        DISPLAY_TROUBLE_CODE = text(t, "DISPLAY-TROUBLE-CODE"),
                        TEXT = text(t, "TEXT"),
                        LEVEL = toInt(text(t, "LEVEL"), 0),
                    });
                    // DTCs are keyed by trouble code, so a later DTC with the same code replaces
                    // the earlier one.
                    dop.Dtcs[dtc.TROUBLE_CODE] = dtc;
                }
                foreach (var r in list(d, "DTCS", "DTC-REF"))
                    resolve<Dtc>(refId(r), dtc => dop.Dtcs[dtc.TROUBLE_CODE] = dtc);
                dict.DtcDops.Add(dop);
            }
            foreach (var s in list(e, "STRUCTURES", "STRUCTURE"))
            {
                var structure = readParams(s, new Structure());
                // Only the exact text false hides a structure; a missing attribute means visible.
                structure.IS_VISIBLE = (string)s.Attribute("IS-VISIBLE") != "false";
                dict.Structures.Add(structure);
            }
            readFields(e, "STATIC-FIELDS", "STATIC-FIELD", dict.StaticFields);
            readFields(e, "DYNAMIC-LENGTH-FIELDS", "DYNAMIC-LENGTH-FIELD", dict.DynamicLengthFields);
            readFields(e, "END-OF-PDU-FIELDS", "END-OF-PDU-FIELD", dict.EndOfPDUFields);
            readFields(e, "MUXS", "MUX", dict.Muxs);
            readFields(e, "TABLES", "TABLE", dict.Tables);
            foreach (var d in list(e, "ENV-DATA-DESCS", "ENV-DATA-DESC"))
            {
                var desc = named(d, new EnvDataDesc());
                foreach (var env in list(d, "ENV-DATAS", "ENV-DATA"))
                    desc.ENV_DATAS.Add(readParams(env, new ParamContainer()));
                foreach (var r in list(d, "ENV-DATA-REFS", "ENV-DATA-REF"))
                    resolve<NamedId>(refId(r), env => desc.ENV_DATAS.Add(env));
                dict.EnvDataDescs.Add(desc);
            }
            // Kept only for the registration in named, so ENV-DATA-REF entries and other
            // references can resolve to these ENV-DATAs.
            foreach (var d in list(e, "ENV-DATAS", "ENV-DATA"))
                readParams(d, new ParamContainer());
            // May be null; list then yields nothing.
            var unitSpec = e.Element("UNIT-SPEC");
            foreach (var p in list(unitSpec, "PHYSICAL-DIMENSIONS", "PHYSICAL-DIMENSION"))
                dict.UnitSpec.PhysicalDimensions.Add(named(p, new PhysicalDimension()));
            foreach (var u in list(unitSpec, "UNITS", "UNIT"))
            {
                var unit = named(u, new Unit
                {
                    DISPLAY_NAME = text(u, "DISPLAY-NAME"),
                    FACTOR_SI_TO_UNIT = u.Element("FACTOR-SI-TO-UNIT") != null ? toDouble(text(u, "FACTOR-SI-TO-UNIT")) : 1,
                    OFFSET_SI_TO_UNIT = toDouble(text(u, "OFFSET-SI-TO-UNIT")),
                });
                resolve<PhysicalDimension>(refId(u.Element("PHYSICAL-DIMENSION-REF")), p => unit.PHYSICAL_DIMENSION = p);
                dict.UnitSpec.Units.Add(unit);
            }
            return dict;
        }

        private void readFields(XElement e, string listName, string name, List<Field> fields)
        {
            foreach (var f in list(e, listName, name))
                fields.Add(named(f, new Field { IS_VISIBLE = (string)f.Attribute("IS-VISIBLE") != "false" }));
        }

        private T readDop<T>(XElement e, T dop) where T : DataObjectProp
        {
            named(e, dop);
            var coded = e.Element("DIAG-CODED-TYPE");
            // Without a DIAG-CODED-TYPE the coded type defaults to A_UINT32 and the bit length to
            // 0.
            dop.CodedType = toDataType((string)coded?.Attribute("BASE-DATA-TYPE"), BaseDataType.A_UINT32);
            dop.BitLength = toInt(text(coded, "BIT-LENGTH"), 0);
            // Without a PHYSICAL-TYPE the physical type equals the coded type.
            dop.PhysicalType = toDataType((string)e.Element("PHYSICAL-TYPE")?.Attribute("BASE-DATA-TYPE"), dop.CodedType);
            var compu = e.Element("COMPU-METHOD");
            if (compu != null)
            {
                // A COMPU-METHOD without CATEGORY is treated as IDENTICAL.
                dop.COMPU_METHOD.CATEGORY = text(compu, "CATEGORY") ?? "IDENTICAL";
                foreach (var s in list(compu.Element("COMPU-INTERNAL-TO-PHYS"), "COMPU-SCALES", "COMPU-SCALE"))
                {
                    var coeffs = s.Element("COMPU-RATIONAL-COEFFS");
                    dop.COMPU_METHOD.Scales.Add(new CompuScale
                    {
                        LOWER_LIMIT = s.Element("LOWER-LIMIT") != null ? toDouble(text(s, "LOWER-LIMIT")) : (double?)null,
                        UPPER_LIMIT = s.Element("UPPER-LIMIT") != null ? toDouble(text(s, "UPPER-LIMIT")) : (double?)null,
                        Numerator = children(coeffs?.Element("COMPU-NUMERATOR"), "V").Select(v => toDouble(v.Value)).ToArray(),
                        Denominator = children(coeffs?.Element("COMPU-DENOMINATOR"), "V").Select(v => toDouble(v.Value)).ToArray(),
                        VT = text(s.Element("COMPU-CONST"), "VT"),
                    });
                }
            }
            resolve<Unit>(refId(e.Element("UNIT-REF")), u => dop.UNIT = u);
            return dop;
        }

        private T readParams<T>(XElement e, T container) where T : ParamContainer
        {
            named(e, container);
            foreach (var p in list(e, "PARAMS", "PARAM"))
            {
                // BYTE-POSITION defaults to -1 so an unset position differs from position 0;
                // CODED-VALUE falls back to PHYS-CONSTANT-VALUE.
                var param = named(p, new Param
                {
                    Type = xsiType(p),
                    SEMANTIC = (string)p.Attribute("SEMANTIC"),
                    BYTE_POSITION = toInt(text(p, "BYTE-POSITION"), -1),
                    BIT_POSITION = toInt(text(p, "BIT-POSITION"), 0),
                    CODED_VALUE = text(p, "CODED-VALUE") ?? text(p, "PHYS-CONSTANT-VALUE"),
                });
                // Type and length come from the parameter's own DIAG-CODED-TYPE, else a bare
                // BIT-LENGTH sets only the length.
                var coded = p.Element("DIAG-CODED-TYPE");
                if (coded != null)
                {
                    param.DataType = toDataType((string)coded.Attribute("BASE-DATA-TYPE"), BaseDataType.A_UINT32);
                    param.BitLength = toInt(text(coded, "BIT-LENGTH"), 0);
                }
                else if (p.Element("BIT-LENGTH") != null)
                    param.BitLength = toInt(text(p, "BIT-LENGTH"), 0);
                // Runs after the whole file is read, so a referenced DOP overwrites the type and
                // length taken from the parameter itself, using the DOP's physical type.
                resolve<DataObjectProp>(refId(p.Element("DOP-REF")), dop =>
                {
                    param.DOP = dop;
                    param.DataType = dop.PhysicalType;
                    param.BitLength = dop.BitLength;
                });
                container.PARAMS.Add(param);
            }
            return container;
        }

        private DiagService readService(XElement e)
        {
            // The request and responses are only resolved later, so keys such as the SID are
            // derived in readServiceKeys after the fixups.
            var service = named(e, new DiagService { SEMANTIC = (string)e.Attribute("SEMANTIC") });
            foreach (var f in list(e, "FUNCT-CLASS-REFS", "FUNCT-CLASS-REF"))
                resolve<FunctClass>(refId(f), fc => service.FunctClassRefs.Add(fc));
            resolve<ParamContainer>(refId(e.Element("REQUEST-REF")), r => service.RequestRef = r);
            foreach (var r in list(e, "POS-RESPONSE-REFS", "POS-RESPONSE-REF"))
                resolve<ParamContainer>(refId(r), p => service.PosResponseRefs.Add(p));
            foreach (var r in list(e, "NEG-RESPONSE-REFS", "NEG-RESPONSE-REF"))
                resolve<ParamContainer>(refId(r), p => service.NegResponseRefs.Add(p));
            return service;
        }

        /// <summary>
        /// SID, subfunction and identifier of a service from the coded constants of its request;
        /// an identifier lists the VALUE parameters of the positive response.
        /// </summary>
        private static void readServiceKeys(DiagService service)
        {
            var request = service.RequestRef;
            if (request == null)
                return;
            // A negative result from getCodedConst is treated as no constant at that position.
            service.SID = (byte)request.getCodedConst(0, 8);
            long subfunction = request.getCodedConst(1, 8);
            service.HasSubfunction = subfunction >= 0;
            // Bit 7 is the UDS suppress-positive-response bit and is cleared, so a request coded
            // 0x81 gets subfunction 0x01.
            if (service.HasSubfunction)
                service.Subfunction = (byte)(subfunction & 0x7F);
            // A 16-bit constant right after the SID is taken as the data identifier; without one
            // the service keeps its Identifiers.
            long identifier = request.getCodedConst(1, 16);
            if (identifier < 0)
                return;
            var record = new IdentifierRecord { Identifier = (ushort)identifier, Name = service.ToString() };
            // Only the first positive response describes the identifier's data.
            var response = service.PosResponseRefs.FirstOrDefault();
            if (response != null)
            {
                // Parameters typed VALUE, or untyped but with a DOP, are the data fields;
                // constants and other types are skipped.
                foreach (var p in response.PARAMS.Where(p => p.Type == "VALUE" || p.Type == null && p.DOP != null))
                {
                    record.ResponseParamInfo.Add(new ParamDataInfo
                    {
                        Name = p.ToString(),
                        Unit = p.DOP?.UNIT?.ToString(),
                        DataType = p.DataType,
                        BitLength = p.BitLength,
                        BytePosition = Math.Max(p.BYTE_POSITION, 0),
                        BitPosition = p.BIT_POSITION,
                        DOP = p.DOP,
                    });
                }
            }
            // Replaces any earlier list with this single record, which getService matches against.
            service.Identifiers = new List<IdentifierRecord> { record };
        }

        private VehicleInfoSpec readVehicleInfoSpec(XElement e)
        {
            var spec = named(e, new VehicleInfoSpec());
            // Each Select ends in ToArray, which runs the lambdas now, so named registers these
            // IDs before read runs the fixups.
            spec.VEHICLE_INFORMATIONS = list(e, "VEHICLE-INFORMATIONS", "VEHICLE-INFORMATION").Select(i =>
            {
                var info = named(i, new VehicleInformation());
                info.VEHICLE_CONNECTORS = list(i, "VEHICLE-CONNECTORS", "VEHICLE-CONNECTOR").Select(c =>
                {
                    var connector = named(c, new VehicleConnector());
                    connector.VEHICLE_CONNECTOR_PINS = list(c, "VEHICLE-CONNECTOR-PINS", "VEHICLE-CONNECTOR-PIN")
                        .Select(p => named(p, new VehicleConnectorPin { PIN_NUMBER = text(p, "PIN-NUMBER"), TYPE = (string)p.Attribute("TYPE") })).ToArray();
                    return connector;
                }).ToArray();
                info.PHYSICAL_VEHICLE_LINKS = list(i, "PHYSICAL-VEHICLE-LINKS", "PHYSICAL-VEHICLE-LINK").Select(l =>
                {
                    var link = named(l, new PhysicalVehicleLink { TYPE = (string)l.Attribute("TYPE") });
                    // Pins may be defined later in the file; the fixups attach them once
                    // everything is registered.
                    foreach (var r in list(l, "VEHICLE-CONNECTOR-PIN-REFS", "VEHICLE-CONNECTOR-PIN-REF"))
                        resolve<VehicleConnectorPin>(refId(r), p => link.VehicleConnectorPinRefs.Add(p));
                    return link;
                }).ToArray();
                info.LOGICAL_LINKS = list(i, "LOGICAL-LINKS", "LOGICAL-LINK")
                    .Select(l => named(l, new LogicalLink { TYPE = xsiType(l) })).ToArray();
                return info;
            }).ToArray();
            return spec;
        }

        private Flash readFlash(XElement e)
        {
            var flash = named(e, new Flash());
            foreach (var m in list(e, "ECU-MEMS", "ECU-MEM"))
            {
                var mem = named(m, new EcuMem());
                var memory = m.Element("MEM");
                foreach (var d in list(memory, "DATABLOCKS", "DATABLOCK"))
                {
                    var block = named(d, new DataBlock { TYPE = (string)d.Attribute("TYPE") });
                    foreach (var s in list(d, "SEGMENTS", "SEGMENT"))
                    {
                        // A missing start means address 0; the text is parsed as hexadecimal, and
                        // non-hex text throws, which aborts open.
                        uint start = Convert.ToUInt32(text(s, "SOURCE-START-ADDRESS") ?? "0", 16);
                        uint size = (uint)toInt(text(s, "UNCOMPRESSED-SIZE"), 0);
                        // With no size the length follows from the inclusive end address: start
                        // 0x8000 and end 0x8FFF give 0x8FFF - 0x8000 + 1 = 0x1000 bytes.
                        if (size == 0 && s.Element("SOURCE-END-ADDRESS") != null)
                            size = Convert.ToUInt32(text(s, "SOURCE-END-ADDRESS"), 16) - start + 1;
                        // Each segment is stored as a pair of start address and byte size.
                        block.SEGMENTS.Add(new KeyValuePair<uint, uint>(start, size));
                    }
                    mem.DATABLOCKS.Add(block);
                }
                foreach (var s in list(memory, "SESSIONS", "SESSION"))
                {
                    var session = named(s, new FlashSession());
                    foreach (var r in list(s, "DATABLOCK-REFS", "DATABLOCK-REF"))
                        resolve<DataBlock>(refId(r), b => session.DATABLOCKS.Add(b));
                    mem.SESSIONS.Add(session);
                }
                flash.ECU_MEMS.Add(mem);
            }
            return flash;
        }
    }
}
