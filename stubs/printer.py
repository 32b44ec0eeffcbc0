#!/usr/bin/env python3
"""Stand-in printer: the device is not rebuilt, this plain stand-in lets the program's own code run
against it. It offers the printer's three ways in at once:

- USB: a raw pseudo-terminal linked at /dev/usb/lp0, which the program lists as a USB printer node;
- network: raw TCP on 127.0.0.1:9100, one client after another;
- search: UDP on 127.0.0.1:9101, answering "SEARCH PRINTER\\r\\n" with "mac,ip,netmask,gateway".

Each chunk received is printed as one line: port, bytes in hex, text decoded as GB2312. The state
queries (TSPL 1B 21 3F, ESC 10 04 n) are answered from the state given by the options.
It runs until it is stopped.
"""
import argparse, os, pty, select, signal, socket, sys, tty

parser = argparse.ArgumentParser(description=__doc__.split("\n")[0])
for flag in ("cover-open", "paper-out", "no-ribbon", "paused", "overheated", "drawer-open", "cutter-error"):
    parser.add_argument("--" + flag, action="store_true")
parser.add_argument("--link", default="/dev/usb/lp0")
parser.add_argument("--host", default="127.0.0.1")
parser.add_argument("--tcp-port", type=int, default=9100)
parser.add_argument("--search-port", type=int, default=9101)
parser.add_argument("--mac", default="00:11:22:33:44:55")
parser.add_argument("--ip", default="127.0.0.1")
parser.add_argument("--netmask", default="255.0.0.0")
parser.add_argument("--gateway", default="127.0.0.1")
args = parser.parse_args()


def tspl_state():
    return ((65 if args.cover_open else 0) | (4 if args.paper_out else 0) | (8 if args.no_ribbon else 0)
            | (16 if args.paused else 0) | (128 if args.overheated else 0))


def esc_state(n):
    if n == 1:
        return 18 | (0 if args.drawer_open else 4) | (8 if args.cover_open or args.paper_out else 0)
    if n == 2:
        return (18 | (4 if args.cover_open else 0) | (32 if args.paper_out else 0)
                | (64 if args.cutter_error or args.overheated else 0))
    if n == 3:
        return 22 | (8 if args.cutter_error else 0) | (64 if args.overheated else 0)
    return 18 | (96 if args.paper_out else 0)


def answers(data):
    """The replies to the state queries in data, in order."""
    out = bytearray()
    for i in range(len(data)):
        if data[i:i + 3] == b"\x1b!?":
            out.append(tspl_state())
        elif data[i:i + 2] == b"\x10\x04" and i + 2 < len(data) and 1 <= data[i + 2] <= 4:
            out.append(esc_state(data[i + 2]))
    return bytes(out)


def show(port, data):
    text = data.decode("gb2312", "replace").replace("\r", "\\r").replace("\n", "\\n")
    print(port, data.hex(" ").upper(), text, sep="\t", flush=True)


master, slave = pty.openpty()
tty.setraw(slave)
os.makedirs(os.path.dirname(args.link), exist_ok=True)
if os.path.islink(args.link):
    os.remove(args.link)
os.symlink(os.ttyname(slave), args.link)


def stop(*_):
    if os.path.islink(args.link):
        os.remove(args.link)
    sys.exit(0)


signal.signal(signal.SIGTERM, stop)
signal.signal(signal.SIGINT, stop)

server = socket.create_server((args.host, args.tcp_port))
search = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
search.bind((args.host, args.search_port))
client = None
print("ready", args.link, "tcp", args.tcp_port, "udp", args.search_port, flush=True)
while True:
    readable, _, _ = select.select([master, search, client or server], [], [])
    if master in readable:
        data = os.read(master, 65536)
        show("usb", data)
        os.write(master, answers(data))
    if server in readable:
        client, _ = server.accept()
    elif client in readable:
        try:
            data = client.recv(65536)
            if data:
                show("tcp", data)
                client.sendall(answers(data))
        except OSError:
            data = b""
        if not data:
            client.close()
            client = None
    if search in readable:
        data, sender = search.recvfrom(4096)
        show("udp", data)
        if data == b"SEARCH PRINTER\r\n":
            search.sendto(",".join((args.mac, args.ip, args.netmask, args.gateway)).encode("ascii"), sender)
