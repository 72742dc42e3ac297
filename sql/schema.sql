-- The SQL Server databases of KontrUhrady as schemas of one PostgreSQL database: the accounting
-- database uct and the fee database of 2020, popl2020. Only the columns that the code reads or
-- filters on.
drop schema if exists uct cascade;
drop schema if exists popl2020 cascade;
create schema uct;
create schema popl2020;

create table uct.paramsam (kod varchar(20), hodnota varchar(100));
create table uct.adresar (id_adr int, dap_rodcis int, druh varchar(1), rodcis varchar(20), titul_pred varchar(20),
  meno varchar(40), priezvisko varchar(60), ulica_bc varchar(60), cislo_or varchar(10), psc varchar(10), mesto varchar(40));
create table uct.kirt (kiri int, ubc varchar(60));

create table popl2020.evidpopl (idca int, rodcis int, rc varchar(20), priezvisko varchar(60), meno varchar(40),
  ulica varchar(70), psc numeric(5));
create table popl2020.uhrady (vs varchar(10), rok int, ks varchar(4), konsym varchar(10), datum date,
  suma numeric(12, 2), doklad varchar(20));
