#!/usr/bin/env python3
"""Stand-in for the board's web interface (a device, so not rebuilt): one board served on a
loopback address, on its HTTP port and its override port, holding the state the Upgrader's
scripts read and change. GET /state shows that state as JSON.

    python3 stubs/device.py --address 127.0.0.1 [--port 80] [--override-port 700]
        [--serial SN] [--model M] [--title T] [--date "Nov 18 2016"] [--mac AA-BB-...]
        [--bootloader] [--old578] [--init FILE] [--isp /dev/ttyUSB9]

With --isp the board starts blank, with its serial ISP on a pseudo-terminal linked to the given
name: its web interface answers, running the bootloader, once lpc21isp has flashed it and said go.
"""
import argparse, bisect, datetime, itertools, json, os, signal, threading, tty, urllib.parse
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
        self.isp = None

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


class Isp:
    """The serial ISP of a blank board, an LPC2148 (NXP's ISP commands, echo on), as lpc21isp
    drives it to flash a binary image: each command is checked and carried out on RAM and flash."""
    PART_ID = 0x0402FF25
    SECTORS = [4096] * 8 + [32768] * 14 + [4096] * 5
    STARTS = list(itertools.accumulate([0] + SECTORS))  # each sector's start, then the end of flash
    RAM = 0x40000000

    def __init__(self, link):
        self.master, self.slave = os.openpty()
        tty.setraw(self.slave)
        os.symlink(os.ttyname(self.slave), link)
        self.started = threading.Event()
        self.flash = bytearray(b'\xff' * self.STARTS[-1])
        self.ram = bytearray(32 * 1024)
        self.end = 0
        self.state, self.prepared, self.unlocked, self.write = 'sync', set(), False, None
        threading.Thread(target=self.serve, daemon=True).start()

    def flashed(self):
        return dict(bytes=self.end, image=self.flash[:self.end].hex())

    def serve(self):
        line = b''
        while True:
            for c in os.read(self.master, 4096):
                if self.state == 'sync':
                    if c == ord('?'):
                        self.send('Synchronized')
                        self.state = 'synchronized'
                elif c == ord('\n'):
                    text = line.decode('latin-1').rstrip('\r')
                    line = b''
                    self.send(text, *self.answer(text))
                else:
                    line += bytes([c])

    def send(self, *lines):
        os.write(self.master, ''.join(str(x) + '\r\n' for x in lines).encode('latin-1'))

    def sectors(self, first, last):
        if not 0 <= first <= last < len(self.SECTORS):
            raise ValueError(7)  # INVALID_SECTOR
        return range(first, last + 1)

    def answer(self, text):
        if self.state == 'synchronized':
            self.state = 'crystal' if text == 'Synchronized' else 'sync'
            return ['OK'] if self.state == 'crystal' else []
        if self.state == 'crystal':
            self.state = 'command'
            return ['OK']
        if self.write:
            return self.data(text)
        try:
            return [0] + self.command(text.split() or [''])
        except (ValueError, TypeError) as e:
            return [e.args[0] if isinstance(e.args[0], int) else 1]  # else INVALID_COMMAND

    def command(self, words):
        name, args = words[0], [int(w) for w in words[1:] if w.isdigit()]
        if name == 'U':
            self.unlocked = args == [23130]
            if not self.unlocked:
                raise ValueError(16)  # INVALID_CODE
        elif name == 'K':
            return [2, 12]
        elif name == 'J':
            return [self.PART_ID]
        elif name == 'P':
            self.prepared.update(self.sectors(*args))
        elif name in 'ECG' and not self.unlocked:
            raise ValueError(15)  # CMD_LOCKED
        elif name == 'E':
            for s in self.sectors(*args):
                if s not in self.prepared:
                    raise ValueError(9)  # SECTOR_NOT_PREPARED_FOR_WRITE_OPERATION
                self.flash[self.STARTS[s]:self.STARTS[s + 1]] = b'\xff' * self.SECTORS[s]
            self.prepared.clear()
        elif name == 'W':
            address, count = args
            if address % 4 or count % 4 or address < self.RAM + 0x200 or address + count > self.RAM + len(self.ram):
                raise ValueError(13)  # ADDR_ERROR
            self.write = dict(address=address - self.RAM, end=address - self.RAM + count, lines=0, sum=0, data=b'')
        elif name == 'C':
            flash, ram, count = args
            start = ram - self.RAM
            if flash % 256 or count not in (256, 512, 1024, 4096) or start < 0x200 or start + count > len(self.ram):
                raise ValueError(6)  # COUNT_ERROR
            first, last = (bisect.bisect_right(self.STARTS, a) - 1 for a in (flash, flash + count - 1))
            if not self.prepared.issuperset(self.sectors(first, last)):
                raise ValueError(9)
            for i in range(count):
                self.flash[flash + i] &= self.ram[start + i]
            self.end = max(self.end, flash + count)
            self.prepared.clear()
        elif name == 'G':
            self.started.set()
            self.state = 'sync'
        else:
            raise ValueError(1)
        return []

    def data(self, text):
        """A uuencoded line of the W command, or the checksum due after 20 lines and at its end."""
        w = self.write
        if w['lines'] == 20 or w['address'] + len(w['data']) == w['end']:
            good = text == str(w['sum'])
            if good:
                self.ram[w['address']:w['address'] + len(w['data'])] = w['data']
                w['address'] += len(w['data'])
            w.update(lines=0, sum=0, data=b'')
            if w['address'] == w['end']:
                self.write = None
            return ['OK' if good else 'RESEND']
        codes = [(ord(c) - 32) & 63 for c in text]
        decoded = bytearray()
        for i in range(1, len(codes) - 3, 4):
            n = codes[i] << 18 | codes[i + 1] << 12 | codes[i + 2] << 6 | codes[i + 3]
            decoded += n.to_bytes(3, 'big')
        decoded = decoded[:codes[0]]
        w['lines'] += 1
        w['sum'] += sum(decoded)
        w['data'] += decoded
        return []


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
                                            reboots=b.reboots, resets=b.resets, interface=b.interface(),
                                            bootloader=b.isp and b.isp.flashed())), 'application/json'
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
    p.add_argument('--isp', help='a blank board, its serial ISP linked to this name')
    a = p.parse_args()
    if not a.address.startswith('127.'):
        p.error('the stand-in serves loopback addresses only')
    board = Board(a)
    if a.isp:
        signal.signal(signal.SIGTERM, lambda *_: exit(0))
        board.isp = Isp(a.isp)
        try:
            print('blank board, serial ISP on %s' % a.isp, flush=True)
            board.isp.started.wait()
            board.running = 'bootloader'
            serve(board, a)
        finally:
            os.remove(a.isp)
    else:
        serve(board, a)


def serve(board, a):
    servers = [ThreadingHTTPServer((a.address, port), make_handler(board, name))
               for port, name in ((a.port, 'http'), (a.override_port, 'override'))]
    for s in servers[1:]:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    print('board on %s ports %d and %d' % (a.address, a.port, a.override_port), flush=True)
    servers[0].serve_forever()


if __name__ == '__main__':
    main()
