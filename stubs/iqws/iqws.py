#!/usr/bin/env python3
"""Stand-in for the IQ web service (the SOAP 1.1 service the IQWS client of 003 calls), on
127.0.0.1: only getWSVer, getServerTime and GetManifest(productID, date). GetManifest answers
from a manifest data file (CSV with a header naming manifestItem's fields, default manifest.csv
beside this file) with the items of that product dated after that date, and result 0.
Any other action gets a SOAP fault. Dates are compared as written, to the second.

    python3 iqws.py [PORT [MANIFEST-FILE]]      (port 8731 by default)
"""
import csv, datetime, http.server, os, sys
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

VERSION = '1.0'
SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'
TEMPURI = 'http://tempuri.org/'
ACTION = TEMPURI + 'IIQService/'
FIELDS = ['applicationID', 'build', 'date', 'description', 'link', 'major', 'manditory',
          'minSysBundle', 'minor', 'productID', 'revision', 'type']  # data contract order
port = int(sys.argv[1]) if len(sys.argv) > 1 else 8731
manifest = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'manifest.csv')


def seconds(text):
    return datetime.datetime.strptime(text.strip()[:19], '%Y-%m-%dT%H:%M:%S')


def get_manifest(request):
    product = request.findtext('{%s}productID' % TEMPURI).strip()
    since = seconds(request.findtext('{%s}date' % TEMPURI))
    with open(manifest, newline='') as f:
        rows = [r for r in csv.DictReader(f) if r['productID'] == product and seconds(r['date']) > since]
    items = ''.join('<a:manifestItem>%s</a:manifestItem>' % ''.join(
        '<a:%s>%s</a:%s>' % (k, escape(r[k]), k) for k in FIELDS) for r in rows)
    return ('<GetManifestResult>0</GetManifestResult><updates xmlns:a="http://schemas.datacontract.org/2004/07/" '
            'xmlns:i="http://www.w3.org/2001/XMLSchema-instance">%s</updates>' % items)


OPERATIONS = {
    'getWSVer': lambda request: '<getWSVerResult>%s</getWSVerResult>' % VERSION,
    'getServerTime': lambda request: '<getServerTimeResult>%s</getServerTimeResult>'
                                     % datetime.datetime.now().astimezone().isoformat(),
    'GetManifest': get_manifest,
}


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        action = self.headers.get('SOAPAction', '').strip('"')
        op = action[len(ACTION):] if action.startswith(ACTION) else None
        if op in OPERATIONS:
            request = ET.fromstring(body).find('{%s}Body/{%s}%s' % (SOAP, TEMPURI, op))
            status, content = 200, '<%sResponse xmlns="%s">%s</%sResponse>' % (op, TEMPURI, OPERATIONS[op](request), op)
        else:
            status, content = 500, ('<s:Fault><faultcode>s:Client</faultcode><faultstring>The action %s is not '
                                    'served here.</faultstring></s:Fault>' % escape(action))
        reply = ('<s:Envelope xmlns:s="%s"><s:Body>%s</s:Body></s:Envelope>' % (SOAP, content)).encode()
        self.send_response(status)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


http.server.ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
