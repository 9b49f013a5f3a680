-- The param table that TPARAMS pages; Oracle and SQLite both take it.
create table param (
    param varchar2(50) not null primary key,
    descrip varchar2(200),
    valor varchar2(200)
);
