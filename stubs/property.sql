-- Stand-in for the Property module's tables: addresses, their look-ups and a few samples.
create schema if not exists property;
create table property.predirection (code text primary key, description text);
create table property.suffix (code text primary key, description text);
create table property.address (
	addrkey serial primary key,
	streetnumber text not null,
	predirection text references property.predirection (code),
	streetname text not null,
	suffix text references property.suffix (code),
	area text,
	subdivisioncode text);
insert into property.predirection values ('N', 'North'), ('S', 'South');
insert into property.suffix values ('St', 'Street'), ('Ave', 'Avenue'), ('Rd', 'Road');
insert into property.address (streetnumber, predirection, streetname, suffix, area, subdivisioncode) values
	('100', 'N', 'Main', 'St', 'NORTH', 'OAKS'),
	('101', 'N', 'Main', 'St', 'NORTH', 'OAKS'),
	('12', 'N', 'Main', 'St', 'NORTH', 'PINES'),
	('205', 'S', 'Elm', 'Ave', 'SOUTH', 'PINES'),
	('210', 'S', 'Elm', 'Ave', 'SOUTH', 'OAKS'),
	('17', null, 'Oak', 'Rd', 'SOUTH', 'PINES');
