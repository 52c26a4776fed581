# Stand-in for Microsoft SQL Server, as DeviceITisation.MySqlCommand reaches it through
# System.Data.SqlClient: a TDS 7.4 server on 127.0.0.1:1433 without encryption. It logs in,
# runs SQL batches, sp_executesql calls and transaction manager requests, and answers with
# result sets, row counts and errors. Each database is an SQLite file data/<name>.db; the
# T-SQL that MySqlCommand sends is translated to SQLite. An identity column (INT IDENTITY) is kept
# as the table's INTEGER PRIMARY KEY AUTOINCREMENT.
import os, re, socketserver, sqlite3, struct

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data')
COLLATION = b'\x09\x04\xd0\x00\x34'  # SQL_Latin1_General_CP1_CI_AS
ID = r'`(?:[^`]|``)*`|\w+'
DEFAULT = object()
NAME = r'\[((?:[^\]]|\]\])*)\]|(\w+)'
TABLE = r'(?:(%s)\s*\.\s*)?(%s)' % (ID, ID)  # a translated [schema.]table


class SqlError(Exception):
    def __init__(self, number, message):
        super().__init__(message)
        self.number = number


def path(db):
    if not db or '/' in db or db.startswith('.'):
        raise SqlError(911, "Database '%s' does not exist." % db)
    return os.path.join(DATA, db + '.db')


def bv(s):
    b = s.encode('utf-16-le')
    return bytes([len(b) // 2]) + b


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def envchange(kind, new, old):
    return token(0xE3, bytes([kind]) + new + old)


def done(kind, status, cmd=0, count=0):
    return struct.pack('<BHHQ', kind, status, cmd, count)


def error(number, message):
    b = message.encode('utf-16-le')
    return token(0xAA, struct.pack('<iBBH', number, 1, 16, len(b) // 2) + b + bv('SqlServer') + bv('') + struct.pack('<i', 1))


def split(text):
    """Statements of a batch, split at ';' outside quotes, without -- comments."""
    parts, cur = [], ''
    for t in re.findall(r"'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|--[^\n]*|[^'\[;-]+|.", text, re.S):
        if t == ';':
            parts.append(cur)
            cur = ''
        elif not t.startswith('--'):
            cur += t
    return [p for p in parts + [cur] if p.strip()]


def sqlite_error(e):
    if isinstance(e, SqlError):
        return e
    for pattern, number, text in ((r'no such table: (?:\w+\.)?(.*)', 208, "Invalid object name '%s'."),
                                  (r'no such column: (.*)', 207, "Invalid column name '%s'."),
                                  (r'table "?(.*?)"? already exists', 2714, "There is already an object named '%s' in the database."),
                                  (r'binding parameter :(\w+)', 137, 'Must declare the scalar variable "@%s".')):
        m = re.search(pattern, str(e))
        if m:
            return SqlError(number, text % m.group(1))
    return SqlError(2627 if isinstance(e, sqlite3.IntegrityError) else 102, str(e))


def quote(name):
    return '`%s`' % name.replace('`', '``')


def table(schema, name):
    """(schema, table) of a translated [schema.]table: main or `db`, and the table's name."""
    return schema or 'main', name[1:-1].replace('``', '`') if name.startswith('`') else name


def result_set(columns, rows, identity=None):
    meta, kinds = b'', []
    for i, col in enumerate(columns):
        flags = 0x11 if col == identity else 0x01  # nullable, identity
        values = [r[i] for r in rows if r[i] is not None]
        if values and all(isinstance(v, int) for v in values):
            kinds.append(4 if all(-2 ** 31 <= v < 2 ** 31 for v in values) else 8)
            meta += struct.pack('<IHBB', 0, flags, 0x26, kinds[-1])
        elif values and all(isinstance(v, (int, float)) for v in values):
            kinds.append('f')
            meta += struct.pack('<IHBB', 0, flags, 0x6D, 8)
        else:
            kinds.append('s')
            meta += struct.pack('<IHBH', 0, flags, 0xE7, 8000) + COLLATION
        meta += bv(col)
    out = b'\x81' + struct.pack('<H', len(columns)) + meta
    for r in rows:
        out += b'\xd1'
        for v, k in zip(r, kinds):
            if v is None:
                out += b'\xff\xff' if k == 's' else b'\x00'
            elif k == 's':
                b = str(v).encode('utf-16-le')
                if len(b) > 8000:
                    raise SqlError(8152, 'String or binary data would be truncated.')
                out += struct.pack('<H', len(b)) + b
            elif k == 'f':
                out += b'\x08' + struct.pack('<d', v)
            else:
                out += bytes([k]) + v.to_bytes(k, 'little', signed=True)
    return out


class Session(socketserver.BaseRequestHandler):
    conn = None
    packet = 4096

    def handle(self):
        while True:
            kind, status, data = self.receive()
            if kind is None:
                break
            if status & 0x08 and self.conn:  # reset connection: roll back, back to the login database
                self.open(self.login_db)
                self.identity_insert = set()
            try:
                if kind == 0x12:
                    self.send(self.prelogin())
                elif kind == 0x10:
                    self.send(self.login(data))
                elif kind == 0x01:
                    self.send(self.run(data[struct.unpack_from('<I', data)[0]:].decode('utf-16-le'), {}, False))
                elif kind == 0x03:
                    self.send(self.rpc(data))
                elif kind == 0x0E:
                    self.send(self.manage(data))
                elif kind == 0x06:
                    self.send(done(0xFD, 0x20))
            except (SqlError, sqlite3.Error) as e:
                e = sqlite_error(e)
                self.send(error(e.number, str(e)) + done(0xFD, 0x02))
                if kind == 0x10:
                    break

    def receive(self):
        data, kind, status = b'', None, 0
        while True:
            header = self.read(8)
            if len(header) < 8:
                return None, 0, b''
            t, s, length = struct.unpack('>BBH', header[:4])
            if kind is None:
                kind, status = t, s
            data += self.read(length - 8)
            if s & 0x01:
                return kind, status, data

    def read(self, n):
        b = b''
        while len(b) < n:
            chunk = self.request.recv(n - len(b))
            if not chunk:
                break
            b += chunk
        return b

    def send(self, data):
        size = self.packet - 8
        chunks = [data[i:i + size] for i in range(0, len(data), size)] or [b'']
        for i, c in enumerate(chunks):
            self.request.sendall(struct.pack('>BBHHBB', 4, i == len(chunks) - 1, len(c) + 8, 51, (i + 1) & 255, 0) + c)

    def prelogin(self):
        # VERSION 15.0.2000, ENCRYPTION 2 (not supported: the client then sends everything in clear), INSTOPT, MARS off
        options = [(0, bytes([15, 0, 7, 208, 0, 0])), (1, b'\x02'), (2, b'\x00'), (4, b'\x00')]
        head, body, offset = b'', b'', 5 * len(options) + 1
        for kind, value in options:
            head += struct.pack('>BHH', kind, offset + len(body), len(value))
            body += value
        return head + b'\xff' + body

    def login(self, d):
        def field(at):
            ib, cch = struct.unpack_from('<HH', d, at)
            return d[ib:ib + 2 * cch].decode('utf-16-le')
        db = field(68) or 'master'
        if not os.path.exists(path(db)):
            raise SqlError(4060, 'Cannot open database "%s" requested by the login. The login failed.' % db)
        self.login_db, self.packet, self.tx, self.identity_insert = db, struct.unpack_from('<I', d, 8)[0], 0, set()
        self.open(db)
        return (envchange(1, bv(db), bv('master')) + envchange(7, b'\x05' + COLLATION, b'\x00')
                + token(0xAD, b'\x01' + struct.pack('>I', 0x74000004) + bv('Microsoft SQL Server') + bytes([15, 0, 7, 208]))
                + envchange(4, bv(str(self.packet)), bv('4096')) + done(0xFD, 0))

    def open(self, db):
        if self.conn:
            self.conn.close()
        self.conn = sqlite3.connect(path(db), isolation_level=None, timeout=10)
        self.db, self.trancount = db, 0

    def rpc(self, d):
        p = struct.unpack_from('<I', d)[0]
        n = struct.unpack_from('<H', d, p)[0]
        proc = 'sp_executesql' if n == 0xFFFF and struct.unpack_from('<H', d, p + 2)[0] == 10 else d[p + 2:p + 2 + 2 * n].decode('utf-16-le')
        p += 6 if n == 0xFFFF else 4 + 2 * n
        values = []
        while p < len(d):
            n = d[p]
            key = d[p + 1:p + 1 + 2 * n].decode('utf-16-le').lstrip('@')
            default, t = d[p + 1 + 2 * n] & 0x02, d[p + 2 + 2 * n]  # a null .NET value comes as 'use the default'
            p += 3 + 2 * n
            if t == 0x26:  # INTN
                size = d[p + 1]
                value = int.from_bytes(d[p + 2:p + 2 + size], 'little', signed=True) if size else None
                p += 2 + size
            elif t in (0xE7, 0xEF):  # NVARCHAR, NCHAR
                size = struct.unpack_from('<H', d, p)[0]
                p += 7
                if size == 0xFFFF:  # nvarchar(max): chunks
                    value, total = b'', struct.unpack_from('<Q', d, p)[0]
                    p += 8
                    while total != 2 ** 64 - 1:
                        size = struct.unpack_from('<I', d, p)[0]
                        value += d[p + 4:p + 4 + size]
                        p += 4 + size
                        if not size:
                            break
                    value = value.decode('utf-16-le') if total != 2 ** 64 - 1 else None
                else:
                    size = struct.unpack_from('<H', d, p)[0]
                    value = d[p + 2:p + 2 + size].decode('utf-16-le') if size != 0xFFFF else None
                    p += 2 + (size if size != 0xFFFF else 0)
            else:
                raise SqlError(8016, 'Parameter type 0x%02X is not supported.' % t)
            values.append((key, DEFAULT if default else value))
        if proc.lower() != 'sp_executesql':
            raise SqlError(2812, "Could not find stored procedure '%s'." % proc)
        return self.run(values[0][1], dict(values[2:]), True)

    def manage(self, d):
        kind = struct.unpack_from('<H', d, struct.unpack_from('<I', d)[0])[0]
        return self.transact(kind) + done(0xFD, 0)

    def transact(self, kind):
        """5 begin, 7 commit, 8 rollback; nested BEGIN/COMMIT only count, as @@TRANCOUNT does."""
        txid = b'\x08' + struct.pack('<Q', self.tx)
        if kind == 5:
            self.trancount += 1
            if self.trancount > 1:
                return b''
            self.tx += 1
            self.conn.execute('BEGIN')
            return envchange(8, b'\x08' + struct.pack('<Q', self.tx), b'\x00')
        if kind not in (7, 8):
            raise SqlError(8016, 'Transaction request %d is not supported.' % kind)
        if self.trancount == 0:
            word = 'COMMIT' if kind == 7 else 'ROLLBACK'
            raise SqlError(3902 if kind == 7 else 3903, 'The %s TRANSACTION request has no corresponding BEGIN TRANSACTION.' % word)
        if kind == 7 and self.trancount > 1:
            self.trancount -= 1
            return b''
        self.conn.execute('COMMIT' if kind == 7 else 'ROLLBACK')
        self.trancount = 0
        return envchange(9 if kind == 7 else 10, b'\x00', txid)

    def run(self, text, params, rpc):
        out, status = b'', 0
        for statement in split(text):
            try:
                out += self.execute(statement, params, 0xFF if rpc else 0xFD)
            except (SqlError, sqlite3.Error) as e:
                e = sqlite_error(e)
                out += error(e.number, str(e))
                status = 0x02
                break
        if rpc:
            return out + b'\x79' + struct.pack('<i', status and 1) + done(0xFE, status)
        return out + done(0xFD, status)

    def execute(self, s, params, kind):
        if re.match(r'(?is)\s*(BEGIN\s+TRAN|COMMIT|ROLLBACK)(SACTION)?(\s+TRAN(SACTION)?)?\s*$', s):
            return self.transact({'B': 5, 'C': 7, 'R': 8}[s.strip()[0].upper()]) + done(kind, 0x01)
        m = re.match(r'(?is)\s*(USE|CREATE\s+DATABASE|DROP\s+DATABASE(\s+IF\s+EXISTS)?|ALTER\s+DATABASE)\s+(?:%s)' % NAME, s)
        if m:
            db = m.group(3).replace(']]', ']') if m.group(3) is not None else m.group(4)
            return self.database(m.group(1).split()[0].upper(), db, m.group(2)) + done(kind, 0x01)
        m = re.match(r"(?is)\s*EXEC(?:UTE)?\s+sp_rename\s+(@\w+|N?'(?:[^']|'')*')\s*,\s*(@\w+|N?'(?:[^']|'')*')\s*$", s)
        if m:
            old, new = (params.get(a[1:]) if a.startswith('@') else a.lstrip('N')[1:-1].replace("''", "'") for a in m.groups())
            s = 'ALTER TABLE [%s] RENAME TO [%s]' % (old.replace(']', ']]'), new.replace(']', ']]'))
        for key in (k for k, v in params.items() if v is DEFAULT and re.search(r'(?i)@%s\b' % k, s)):
            raise SqlError(8178, "The parameterized query expects the parameter '@%s', which was not supplied." % key)
        s, identity = self.translate(s), None
        m = re.match(r'(?is)\s*SET\s+IDENTITY_INSERT\s+%s\s+(ON|OFF)\s*$' % TABLE, s)
        if m:
            t = table(*m.group(1, 2))
            if self.identity(*t) is None:
                raise SqlError(8106, "Table '%s' does not have the identity property. Cannot perform SET operation." % t[1])
            (self.identity_insert.add if m.group(3).upper() == 'ON' else self.identity_insert.discard)(t)
            return done(kind, 0x01)
        m = re.match(r'(?is)(\s*INSERT\s+INTO\s+%s\s*)(?:\((.*?)\))?(\s*(?:SELECT|VALUES)\b.*)$' % TABLE, s)
        if m:
            t = table(*m.group(2, 3))
            identity = self.identity(*t)
        if identity and m.group(4) is None:  # without a column list the values are for the other columns
            s = '%s(%s)%s' % (m.group(1), ', '.join(quote(c[1]) for c in self.columns(*t) if c[1] != identity), m.group(5))
        elif identity and identity.lower() in [table(None, c.strip())[1].lower() for c in m.group(4).split(',')] and t not in self.identity_insert:
            raise SqlError(544, "Cannot insert explicit value for identity column in table '%s' when IDENTITY_INSERT is set to OFF." % t[1])
        m = re.match(r'(?is)\s*CREATE\s+TABLE\s+((?:(?:%s)\s*\.\s*)?(?:%s))\s+AS\s+SELECT\s+\*\s+FROM\s+%s(\s+WHERE\s.*)?$' % (ID, ID, TABLE), s)
        if m and self.identity(*table(*m.group(2, 3))):  # SELECT * INTO from one table keeps its identity column
            source = table(*m.group(2, 3))
            self.conn.execute('CREATE TABLE %s (%s)' % (m.group(1), ', '.join('%s %s' % (quote(c[1]), 'INTEGER PRIMARY KEY AUTOINCREMENT' if c[1] == self.identity(*source) else c[2]) for c in self.columns(*source))))
            s = 'INSERT INTO %s SELECT * FROM %s.%s%s' % (m.group(1), source[0], quote(source[1]), m.group(4) or '')
        try:
            cur = self.conn.execute(s, params)
        except sqlite3.OperationalError as e:
            if identity and re.search(r'values for \d+ columns', str(e)):
                raise SqlError(8101, "An explicit value for the identity column in table '%s' can only be specified when a column list is used and IDENTITY_INSERT is ON." % t[1])
            raise
        rows = cur.fetchall()
        if cur.description:  # a SELECT from one table marks that table's identity column
            m = re.match(r'(?is)\s*SELECT\s.*?\sFROM\s+%s(\s+WHERE\s.*)?$' % TABLE, s)
            return result_set([c[0] for c in cur.description], rows, m and self.identity(*table(*m.group(1, 2)))) + done(kind, 0x11, 0xC1, len(rows))
        return done(kind, 0x01) if cur.rowcount < 0 else done(kind, 0x11, 0xC5, cur.rowcount)

    def columns(self, schema, name):
        return self.conn.execute('PRAGMA %s.table_info(%s)' % (schema, quote(name))).fetchall()

    def identity(self, schema, name):
        """The name of the table's identity column, or None."""
        row = self.conn.execute('SELECT sql FROM %s.sqlite_master WHERE type = ? AND name = ? COLLATE NOCASE' % schema, ('table', name)).fetchone()
        return next((c[1] for c in self.columns(schema, name) if c[5]), None) if row and 'AUTOINCREMENT' in row[0].upper() else None

    def database(self, verb, db, if_exists):
        exists = os.path.exists(path(db))
        if verb == 'USE':
            if not exists:
                raise SqlError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % db)
            old = self.db
            self.open(db)
            return envchange(1, bv(db), bv(old))
        if verb == 'CREATE':
            if exists:
                raise SqlError(1801, "Database '%s' already exists. Choose a different database name." % db)
            sqlite3.connect(path(db)).close()
        elif verb == 'DROP' and exists:
            os.remove(path(db))
        elif not exists and not if_exists:
            raise SqlError(5011 if verb == 'ALTER' else 3701, "Database '%s' does not exist." % db)
        return b''

    def translate(self, s):
        # [names] and N'text' to SQLite's `names` (never taken for text, unlike "names") and 'text'
        s = re.sub(r"(?<!\w)N?'(?:[^']|'')*'|\[((?:[^\]]|\]\])*)\]",
                   lambda m: '`%s`' % m.group(1).replace(']]', ']').replace('`', '``') if m.group(1) is not None else m.group(0).lstrip('N'), s)
        s = re.sub(r'(?i)\s+WITH\s*\(\s*(?:UPDLOCK|SERIALIZABLE|HOLDLOCK|ROWLOCK|NOLOCK)[^)]*\)', '', s)
        dbs = ['master', 'tempdb', 'model', 'msdb'] + sorted(f[:-3] for f in os.listdir(DATA) if f.endswith('.db') and f != 'master.db')
        s = re.sub(r'(?i)\bsys\s*\.\s*databases\b', '(%s)' % ' UNION ALL '.join(
            "SELECT %d AS database_id, '%s' AS name, NULL AS source_database_id" % (i + 1, d.replace("'", "''")) for i, d in enumerate(dbs)), s)
        s = re.sub(r'(?i)\bsys\s*\.\s*tables\b', "(SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite!_%' ESCAPE '!')", s)
        s = re.sub(r'(?i)\bINFORMATION_SCHEMA\s*\.\s*TABLES\b', "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!')", s)
        s = re.sub(r'(?i)\bINT(?:EGER)?\s+IDENTITY\s*(?:\(\s*\d+\s*,\s*\d+\s*\))?(?:\s+NOT\s+NULL)?(?:\s+PRIMARY\s+KEY)?', 'INTEGER PRIMARY KEY AUTOINCREMENT', s)
        s = re.sub(r'(?i)(%s)\s*\.\s*dbo\s*\.\s*(%s)' % (ID, ID), lambda m: self.attach(m.group(1).strip('`').replace('``', '`')) + '.' + m.group(2), s)
        s = re.sub(r'(?i)\bdbo\s*\.\s*', '', s)
        # UPDATE t SET ... FROM t s JOIN o ON c  ->  UPDATE t AS s SET ... FROM o WHERE c
        s = re.sub(r'(?is)\bUPDATE\s+(%s)\s+SET\s+(.*?)\s+FROM\s+\1\s+(?:AS\s+)?(\w+)\s+(?:INNER\s+)?JOIN\s+(.*?)\s+ON\s+' % ID, r'UPDATE \1 AS \3 SET \2 FROM \4 WHERE ', s)
        # SELECT ... INTO t FROM ...  ->  CREATE TABLE t AS SELECT ... FROM ...
        return re.sub(r'(?is)^\s*SELECT\s+(.*?)\s+INTO\s+((?:%s)(?:\.(?:%s))?)\s+(FROM\s.*)$' % (ID, ID), r'CREATE TABLE \2 AS SELECT \1 \3', s)

    def attach(self, db):
        if db == self.db:
            return 'main'
        alias = '`%s`' % db.replace('`', '``')
        if not os.path.exists(path(db)):
            raise SqlError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % db)
        if db not in [r[1] for r in self.conn.execute('PRAGMA database_list')]:
            self.conn.execute('ATTACH DATABASE ? AS %s' % alias, (path(db),))
        return alias


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == '__main__':
    os.makedirs(DATA, exist_ok=True)
    sqlite3.connect(path('master')).close()
    Server(('127.0.0.1', 1433), Session).serve_forever()
