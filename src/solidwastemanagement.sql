-- Solid waste routes and the addresses on them.
create schema if not exists solidwastemanagement;

create table solidwastemanagement.swroute (
	routekey serial primary key,
	routeid text not null,
	description text,
	routetime text,
	sunday boolean not null default false,
	monday boolean not null default false,
	tuesday boolean not null default false,
	wednesday boolean not null default false,
	thursday boolean not null default false,
	friday boolean not null default false,
	saturday boolean not null default false,
	version int not null default 1);

create table solidwastemanagement.swrtaddr (
	rtaddrkey serial primary key,
	routekey int not null references solidwastemanagement.swroute (routekey),
	addrkey int not null,
	indexno int not null,
	seqno int not null,
	comments text,
	version int not null default 1);
