-- System database of the web access core (SQLite): the tables that its user, user group, filter,
-- highlight and settings calls read and write, with the two user groups the code names
-- (1 administrators, 2 standard users).
CREATE TABLE [UserGroup] (UGID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE [User] (UID INTEGER PRIMARY KEY, UGID INTEGER NOT NULL, Name TEXT NOT NULL, Password TEXT, LastFID TEXT,
    RefreshRate INTEGER, RowsPerPage INTEGER, URLSense BOOLEAN, DefaultFont TEXT, DefaultSize TEXT);
CREATE TABLE [WebSettings] (Name TEXT NOT NULL, Value TEXT);
CREATE TABLE [Filter] (UID INTEGER NOT NULL, FID INTEGER NOT NULL, Name TEXT, PublicShared BOOLEAN, Custom BOOLEAN, CustomSQL TEXT,
    EventGridSettings TEXT, DefaultETID INTEGER, PRIMARY KEY (UID, FID));
CREATE TABLE [FilterItem] (UID INTEGER NOT NULL, FID INTEGER NOT NULL, FIID INTEGER NOT NULL, ETID INTEGER, EFID INTEGER,
    ValuePredicate INTEGER, ValueOperator INTEGER, LogicalOperator INTEGER, Value TEXT, ValueEx TEXT, PFIID INTEGER,
    PRIMARY KEY (UID, FID, FIID));
CREATE TABLE Highlight (HID INTEGER NOT NULL, UID INTEGER NOT NULL, PublicShared BOOLEAN, PRIMARY KEY (UID, HID));
CREATE TABLE HighlightItem (UID INTEGER NOT NULL, HID INTEGER NOT NULL, HIID INTEGER NOT NULL, ETID INTEGER, EFID INTEGER,
    StringMatch TEXT, RegEx BOOLEAN, IgnoreCase BOOLEAN, fxFont TEXT, fxSize TEXT, fxBold BOOLEAN, fxItalic BOOLEAN,
    fxUnderline BOOLEAN, fxForecolor TEXT, fxBackcolor TEXT, WholeRow BOOLEAN, Enabled BOOLEAN, PRIMARY KEY (UID, HID, HIID));
INSERT INTO [UserGroup] (UGID, Name) VALUES (1, 'Administrators');
INSERT INTO [UserGroup] (UGID, Name) VALUES (2, 'Users');
