#!/usr/bin/env python3
"""Stand-in for the board's web interface (a device, so not rebuilt): one board served on a
loopback address, on its HTTP port and its override port, holding the state the Upgrader's
scripts read and change. GET /state shows that state as JSON.

    python3 stubs/device.py --address 127.0.0.1 [--port 80] [--override-port 700]
        [--serial SN] [--model M] [--title T] [--date "Nov 18 2016"] [--mac AA-BB-...]
        [--bootloader] [--old578] [--init FILE]
"""
import argparse, datetime, json, threading, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

# The pages each firmware interface serves in a plain and a "2" version.
VERSIONED = ('firmware_upload', 'fpga_upload', 'dict_upload', 'init_upload', 'configure', 'reboot')
FIELDS = ('ip', 'mask', 'gateway', 'hostname', 'dhcp')


class Board:
    def __init__(self, a):
        self.serial, self.model, self.title, self.date, self.mac = a.serial, a.model, a.title, a.date, a.mac
        self.running = 'bootloader' if a.bootloader else 'app'
        self.old578 = a.old578
        self.defaults = dict(ip=a.address, mask='255.0.0.0', gateway=a.address, hostname='board', dhcp='false')
        self.network = dict(self.defaults)
        self.init = open(a.init).read() if a.init else ''
        self.uploads = {}
        self.reboots = self.resets = 0
        self.lock = threading.Lock()

    def interface(self):
        d = datetime.datetime.strptime(' '.join(self.date.split()), '%b %d %Y')
        if d < datetime.datetime(2016, 2, 29):
            return 'LEGACY'
        return 'V2016_FEB_29' if d < datetime.datetime(2016, 11, 18) else 'V2016_NOV_18'

    def page(self, name):
        """The name without its ".cgi"/".cgx", or None when this board's interface lacks it:
        the FEB_29 firmware answers only the "2" pages, the others only the plain ones."""
        base = name.partition('.')[0]
        if base.endswith('2') and base[:-1] in VERSIONED:
            return base[:-1] if self.interface() == 'V2016_FEB_29' else None
        if base in VERSIONED:
            return None if self.interface() == 'V2016_FEB_29' else base
        return name

    def settings_page(self):
        n = self.network
        if self.old578:
            rows = ''.join('<input type="text" name="%s" value="%s">\n' % (k, n[f])
                           for k, f in zip(('addr', 'mask', 'gate', 'hname', 'dhcp'), FIELDS))
        elif 'Safety' in self.title:
            rows = ''.join('<input type="text" name="%s" value="%s">\n' % (k, n[f])
                           for k, f in zip(('Address', 'Mask', 'Gateway'), FIELDS))
        elif 'Beamswitch' in self.title:
            rows = ''.join('%s: <b>%s</b><br>\n' % (k, n[f])
                           for k, f in zip(('IP Address', 'Subnet Mask', 'Gateway'), FIELDS))
        else:
            rows = ''.join('<tr><td>%s</td><td id="%s">%s</td></tr>\n' % (f, f, n[f]) for f in FIELDS)
        return '<html><head><title>Network Settings</title></head><body>\n%s</body></html>\n' % rows

    def post_settings(self, page, body):
        form = urllib.parse.parse_qs(body, keep_blank_values=True)
        if page == 'config.cgi' and 'tcpip_settings' in form and not self.old578:
            values = form['tcpip_settings'][0].split(',')
            self.network.update(zip(FIELDS, values))
        elif page == 'network.cgi' and self.old578 and 'addr' in form:
            for k, f in zip(('addr', 'mask', 'gate', 'hname'), FIELDS):
                self.network[f] = form[k][0]
            self.network['dhcp'] = 'true' if form.get('dhcp', [''])[0] == 'on' else 'false'
        elif page == 'network.cgi' and 'Safety' in self.title and 'Address' in form:
            for k, f in zip(('Address', 'Mask', 'Gateway'), FIELDS):
                self.network[f] = form[k][0]
        else:
            return None
        return self.settings_page()


def status(text, board):
    return ('<html><body>\n<input type=hidden id=upload_status value="%s">\n'
            '<br>MAC address: %s<br>\n</body></html>\n' % (text, board.mac))


def make_handler(board, port_name):
    class Handler(BaseHTTPRequestHandler):
        def reply(self, code, text, kind='text/html'):
            data = text.encode()
            self.send_response(code)
            self.send_header('Content-Type', kind)
            self.send_header('Content-Length', str(len(data)))
            self.end_headers()
            self.wfile.write(data)

        def do_GET(self):
            with board.lock:
                self.reply(*self.get(urllib.parse.urlsplit(self.path).path.lstrip('/')))

        def get(self, name):
            b = board
            if name == 'state':
                return 200, json.dumps(dict(running=b.running, network=b.network, init=b.init, uploads=b.uploads,
                                            reboots=b.reboots, resets=b.resets, interface=b.interface())), 'application/json'
            if name == '':
                if b.running == 'bootloader':
                    return 200, ('<html><head><title>EVRARIA Bootloader</title></head><body>\n'
                                 '<p>Firmware Upload Utility, EVRARIA Photonics Inc.</p>\n'
                                 '<br>MAC address: %s<br>\n</body></html>\n' % b.mac)
                return 200, '<html><head><title>%s</title></head><body>%s</body></html>\n' % (b.title, b.model)
            if b.running != 'app':
                return 404, 'Not found'
            if name == 'support.htm':
                return 200, ('<HTML><HEAD><TITLE>%s</TITLE></HEAD><BODY><TABLE>\n'
                             '<TR><TD>Serial Number: <TD>%s\n<TR><TD>Model Number: <TD>%s\n'
                             '<TR><TD>Firmware Date: <TD>%s\n</TABLE></BODY></HTML>\n' % (b.title, b.serial, b.model, b.date))
            if name == 'init.htm':
                return 200, '<html><body><a href="init_download.txt" download="init_download_%s.txt">Init table</a></body></html>\n' % b.serial
            if name == 'init_download.txt':
                return 200, b.init, 'text/plain'
            if name == 'bootloader.cgi':
                b.running = 'bootloader'
                return 200, '<html><body>Starting bootloader</body></html>\n'
            page = b.page(name)
            if page == 'configure':
                b.network = dict(b.defaults)
                b.resets += 1
                return 200, '<html><body>Settings reset to defaults</body></html>\n'
            if page == 'reboot':
                b.reboots += 1
                return 200, '<html><body>Rebooting</body></html>\n'
            if (name == 'config_settings.cgx' and not b.old578) or (name == 'network.cgx' and b.old578) \
                    or (name == 'network.cgi' and 'Safety' in b.title):
                return 200, b.settings_page()
            return 404, 'Not found'

        def do_POST(self):
            body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
            url = urllib.parse.urlsplit(self.path)
            with board.lock:
                self.reply(*self.post(url.path.lstrip('/'), url.query, body))

        def post(self, name, query, body):
            b = board
            if name == 'bootloader_upload.cgi':
                if b.running != 'bootloader':
                    return 404, 'Not found'
                upload = 'firmware'
            elif b.running != 'app':
                return 404, 'Not found'
            else:
                page = b.page(name)
                upload = page[:-len('_upload')] if page and page.endswith('_upload') else None
            if upload is None:
                reply = b.post_settings(name, body.decode('latin-1'))
                return (200, reply) if reply is not None else (404, 'Not found')
            if not body:
                return 200, status('upload error', b)
            b.uploads[upload] = dict(bytes=len(body), port=port_name, preserve=query)
            if upload == 'firmware':
                b.running = 'app'
            elif upload == 'init':
                b.init = body.decode('latin-1')
            return 200, status('%d bytes uploaded' % len(body), b)

        def log_message(self, fmt, *args):
            pass
    return Handler


def main():
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument('--address', default='127.0.0.1')
    p.add_argument('--port', type=int, default=80)
    p.add_argument('--override-port', type=int, default=700)
    p.add_argument('--serial', default='SN100234')
    p.add_argument('--model', default='IG900')
    p.add_argument('--title', default='IG900 Controller')
    p.add_argument('--date', default='Nov 18 2016')
    p.add_argument('--mac', default='00-1E-C0-12-34-56')
    p.add_argument('--bootloader', action='store_true', help='the board runs its bootloader')
    p.add_argument('--old578', action='store_true', help='an old 578 board, without config_settings.cgx')
    p.add_argument('--init', help='the init table the board holds')
    a = p.parse_args()
    if not a.address.startswith('127.'):
        p.error('the stand-in serves loopback addresses only')
    board = Board(a)
    servers = [ThreadingHTTPServer((a.address, port), make_handler(board, name))
               for port, name in ((a.port, 'http'), (a.override_port, 'override'))]
    for s in servers[1:]:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    print('board on %s ports %d and %d' % (a.address, a.port, a.override_port), flush=True)
    servers[0].serve_forever()


if __name__ == '__main__':
    main()
