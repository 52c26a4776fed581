#!/usr/bin/env python3
# Stand-in for the factory's TPM and MES web services called by ClassLibrary1.Class1 and
# DeviceITisation.GetWebserver: the TPM API (ABP-style JSON, tpm-server.example:21021), the PE API
# (mes-server.example:9006), the SAP ASMX service (SOAP, mes-server.example:9002) and the SMES API
# (mes-server.example:80). Every answer is computed from the request and data.json beside this file;
# what is written (run messages, test results, scans) is kept in memory while the server runs.
import base64, json, os, re, secrets, threading, uuid
import xml.etree.ElementTree as ET
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qsl
from xml.sax.saxutils import escape

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json"), encoding="utf-8"))
TOKENS = {}    # access token -> user name
RUN_MSGS = []  # TPM_SoftwareRunMsgData/Create rows
RESULTS = []   # SMESDataExchage UploadResult rows
SCANS = []     # PE Scan rows
LOCK = threading.Lock()


def now():
    return datetime.now().strftime("%Y-%m-%dT%H:%M:%S")


def find(rows, query, keys):
    """The first row whose values for keys equal the query's (query keys are lower-case)."""
    return next((r for r in rows if all(str(r[k]) == query.get(k.lower()) for k in keys)), None)


def text(status, body, ctype="text/plain; charset=utf-8"):
    return status, ctype, body


def abp(result=None, error=None, status=200):
    return text(status, json.dumps({"result": result, "targetUrl": None, "success": error is None,
                                    "error": error and {"code": 0, "message": error, "details": None, "validationErrors": None},
                                    "unAuthorizedRequest": status == 401, "__abp": True}), "application/json; charset=utf-8")


def tpm(h, path, q, body):
    app = "/api/services/app/"
    if path == "/api/tokenauth/authenticate" and h.command == "POST":
        req = json.loads(body)
        name = (req.get("userNameOrEmailAddress") or "").lower()
        user = next((n for n, u in DATA["users"].items() if name in (n.lower(), u["email"].lower())), None)
        if user is None or DATA["users"][user]["password"] != req.get("password"):
            return abp(error="Invalid user name or password", status=401)
        token = secrets.token_hex(24)
        with LOCK:
            TOKENS[token] = user
        return abp({"accessToken": token, "encryptedAccessToken": base64.b64encode(token.encode()).decode(),
                    "expireInSeconds": 86400, "userId": DATA["users"][user]["userId"]})
    auth = h.headers.get("Authorization", "")
    if not auth.startswith("Bearer ") or auth[7:] not in TOKENS:
        return abp(error="Current user did not login to the application!", status=401)
    station = ["line", "station", "stationNumber"]
    if path == app + "tpm_baseconfigdata/getall":
        category = q.get("category", "").lower()
        items = [i for i in DATA["base_config"] if category in ("", i["category"].lower())]
        return abp({"totalCount": len(items), "items": items})
    if path == app + "tpm_devicestatusconfighis/getallbycondition":
        if "statustype" in q:
            row = find(DATA["station_status"], q, ["statusType", "line", "device"] + station[1:])
            return abp(row) if row else abp(error="No %s status for %s/%s/%s/%s" % (q["statustype"], q.get("line"), q.get("device"), q.get("station"), q.get("stationnumber")))
        row = find(DATA["station_config"], q, station)
        return abp(row) if row else abp(error="No device status config for %s/%s/%s" % (q.get("line"), q.get("station"), q.get("stationnumber")))
    if path == app + "tpm_softwarerunmsgdata/create" and h.command == "POST":
        row = json.loads(body)
        missing = [k for k in ["softWare", "tvSn", "messageType"] + station if not row.get(k)]
        if missing or not isinstance(row.get("processStatus"), bool):
            return abp(error="The fields %s are required" % ", ".join(missing or ["processStatus"]))
        with LOCK:
            row.update(id=len(RUN_MSGS) + 1, creationTime=now(), creatorUser=TOKENS[auth[7:]])
            RUN_MSGS.append(row)
        return abp(row)
    if path == app + "tpm_softwarerunmsgdata/getcheckstatushistresult":
        rows = [r for r in RUN_MSGS if find([r], q, station)]
        return abp("true" if rows and rows[-1]["processStatus"] else "false")
    return abp(error="No API at " + path, status=404)


def pe(h, path, q, body):
    method = path[len("/api/pe/"):]
    sn = (q.get("sn") or q.get("tvsn") or "").strip()
    product = DATA["products"].get(sn, {}).get("PE")
    if method == "gettvinfo":
        return text(200, json.dumps({k: product[k] for k in ("ODF", "ProductName", "ProductCode")}) if product else "null")
    if method == "isexittvsn":
        return text(200, "true" if product else "false")
    if method == "upccheck":
        return text(200, "true" if product and product["UPC"] == q["upccode"] else "false")
    if method == "getnextprocesscode":
        return text(200, product["NextProcessCode"] if product else "NG:SN %s not found" % sn)
    if method in ("isexitparts", "getpartsbysn"):
        parts = DATA["flows"].get(q.get("pflowid") or q["pfid"], {}).get(q["nextprocesscode"], [])
        if method == "isexitparts":
            return text(200, "true" if parts else "false")
        return text(200, json.dumps([p for p in parts if p["PWNo"] == q["pwno"]]))
    if method == "userloginrs":
        user = DATA["users"].get(q["useraccount"])
        if user and user["password"] == q["pwd"]:
            return text(200, json.dumps({"Result": "true", "UserAccount": q["useraccount"], "UserName": user["name"]}))
        return text(200, json.dumps({"Result": "false", "Msg": "account or password is wrong"}))
    if method == "scan":
        if not product:
            return text(200, "NG:SN %s not found" % sn)
        if q["pcprocesscode"] != product["NextProcessCode"]:
            return text(200, "NG:SN %s is at process %s, not %s" % (sn, product["NextProcessCode"], q["pcprocesscode"]))
        if q["user"] not in DATA["users"]:
            return text(200, "NG:unknown user " + q["user"])
        allowed = [p["PartNo"] for p in DATA["flows"].get(str(product["PFlowId"]), {}).get(q["pcprocesscode"], [])]
        wrong = [p for p in q.get("partstrs", "").split(",") if p and p not in allowed]
        if wrong:
            return text(200, "NG:parts not in this process: " + ",".join(wrong))
        with LOCK:
            SCANS.append(dict(q, time=now()))
        return text(200, "OK")
    return text(404, "No PE method " + method)


def soap_arg(call, name):
    return next(((c.text or "").strip() for c in call if c.tag.split("}")[-1] == name), "")


def sap(h, path, q, body):
    if path != "/sapservice.asmx" or h.command != "POST":
        return text(404, "No service at " + path)
    try:
        root = ET.fromstring(body)
        call = next(e for e in root.iter() if e.tag.split("}")[-1] in ("GetMaInfo", "GetBOMList"))
    except (ET.ParseError, StopIteration):
        return text(500, "<soap:Fault><faultstring>No GetMaInfo or GetBOMList call in the request</faultstring></soap:Fault>", "text/xml")
    # SOAP 1.1 travels as text/xml, SOAP 1.2 as application/soap+xml; an envelope of the other version is refused
    soap12 = root.tag.startswith("{http://www.w3.org/2003/05/soap-envelope}")
    if soap12 != h.headers.get("Content-Type", "").lower().startswith("application/soap+xml"):
        return text(500, '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><soap:Fault><faultcode>soap:VersionMismatch</faultcode><faultstring>Possible SOAP version mismatch: Envelope namespace %s was unexpected.</faultstring></soap:Fault></soap:Body></soap:Envelope>'
                    % root.tag[1:].split("}")[0], "text/xml; charset=utf-8")
    name = call.tag.split("}")[-1]
    if name == "GetMaInfo":
        sn = soap_arg(call, "sn")
        ma = DATA["products"].get(sn, {}).get("MA")
        msg = json.dumps(ma) if ma else "SN %s not found" % sn
    else:
        odf, order = soap_arg(call, "odf"), soap_arg(call, "workorder")
        wo = DATA["workorders"].get(order)
        ma = wo if wo and wo["ODF"] == odf else None
        msg = json.dumps([{"MATNR": m, "E_TXT_E": DATA["materials"][m]["E_TXT_E"]} for m in wo["Materials"]]) if ma else "No work order %s for ODF %s" % (order, odf)
    result = json.dumps({"Guid": str(uuid.uuid4()), "IsSuccess": "true" if ma else "false", "Msg": msg, "UpdateUser": DATA["usercode"]})
    return text(200, '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body><%sResponse xmlns="http://tempuri.org/"><%sResult>%s</%sResult></%sResponse></soap:Body></soap:Envelope>'
                % (root.tag[1:].split("}")[0], name, name, escape(result), name, name), ("application/soap+xml" if soap12 else "text/xml") + "; charset=utf-8")


def smes(h, path, q, body):
    def reply(data=None, error=""):
        return text(200, json.dumps({"Result": "false" if error else "true", "Data": data, "Error": error, "ReciveTime": received, "FinishTime": now()}), "application/json; charset=utf-8")
    received = now()
    if path == "/firetvapi/api/smes/getorderproductstatus" and h.command == "POST":
        product = DATA["products"].get(q.get("sn", ""))
        if not product:
            return text(200, json.dumps({"Result": "false", "EroMsg": "SN %s not found" % q.get("sn"), "returnObject": []}))
        odf = (product.get("PE") or product["MA"])["ODF"]
        return text(200, json.dumps({"Result": "true", "EroMsg": "", "returnObject": [{"ODF": odf, "ProdStatus": product["ProdStatus"]}]}))
    if path == "/smescommapi/api/sapedi/sapexchage" and h.command == "POST":
        req = json.loads(body)
        if req.get("Token") != DATA["api_token"]:
            return reply(error="Token is not valid")
        if req.get("FuncCode") != "FA_MM0001":
            return reply(error="Unknown FuncCode %s" % req.get("FuncCode"))
        matnr = (req.get("FuncData") or {}).get("MATNR")
        material = DATA["materials"].get(matnr)
        return reply(json.dumps(material, ensure_ascii=False)) if material else reply(error="MATNR %s not found" % matnr)
    if path == "/smescommapi/api/sapedi/smesdataexchage" and h.command == "POST":
        req = json.loads(body)
        if req.get("USERCODE") != DATA["usercode"] or req.get("TOKEN") != DATA["api_token"]:
            return reply(error="USERCODE or TOKEN is not valid")
        if req.get("METHOD") == "UploadResult":
            row = req["PARAS"]
            missing = [k for k in ("SN", "Station", "FunctionName", "TestResult") if not row.get(k)]
            if missing:
                return reply(error="%s is required" % ", ".join(missing))
            with LOCK:
                RESULTS.append(dict(row, CreateTime=received))
            return reply()
        if req.get("METHOD") == "getResult":
            key = req["PARAS"][0]
            rows = [r for r in reversed(RESULTS) if r["SN"] == key.get("SN") and r["FunctionName"] == key.get("FunctionName")]
            return reply({"TableInfo": rows} if rows else None)
        return reply(error="Unknown METHOD %s" % req.get("METHOD"))
    return text(404, "No API at " + path)


SERVICES = {21021: tpm, 9006: pe, 9002: sap, 80: smes}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # answers "Expect: 100-continue"

    def do_GET(self):
        self.answer()

    do_POST = do_GET

    def answer(self):
        url = urlsplit(self.path)
        query = {k.lower(): v for k, v in parse_qsl(url.query, keep_blank_values=True)}
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        try:
            status, ctype, reply = SERVICES[self.server.server_port](self, url.path.lower(), query, body)
        except (ValueError, KeyError, IndexError, TypeError, AttributeError) as e:
            status, ctype, reply = 400, "text/plain; charset=utf-8", "Bad request: %s %r" % (type(e).__name__, e)
        data = reply.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)
        self.close_connection = True


if __name__ == "__main__":
    servers = [ThreadingHTTPServer(("127.0.0.1", port), Handler) for port in SERVICES]
    for s in servers[1:]:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    servers[0].serve_forever()
